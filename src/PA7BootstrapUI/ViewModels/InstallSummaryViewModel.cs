using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The last page before the install: the folder, ports and client URL that will be installed.
    /// </summary>
    internal class InstallSummaryViewModel : BaseWizardViewModel
    {
        #region Constructors

        public InstallSummaryViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            this.CanMoveNext = true;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.InstallSummary; }
        }

        /// <summary>
        /// Gets the options that will be installed.
        /// </summary>
        public InstallerConfig Config
        {
            get { return _installConfig; }
        }

        #endregion
    }
}
