using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The last page before a modify: the options that will be installed beside those of the install it changes
    /// (Config.PreviousConfig).
    /// </summary>
    internal class ModifyInstallSummaryViewModel : InstallSummaryViewModel
    {
        #region Constructors

        public ModifyInstallSummaryViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.ModifyInstallSummary; }
        }

        #endregion
    }
}
