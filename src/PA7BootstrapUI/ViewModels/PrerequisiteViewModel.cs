using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The page of the linear install workflow that tells of the Windows components that the product needs.
    /// </summary>
    internal class PrerequisiteViewModel : BaseWizardViewModel
    {
        #region Constructors

        public PrerequisiteViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            this.CanMoveNext = true;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.Prerequisite; }
        }

        public string Description
        {
            get { return Resources.Prerequisite.PrereqInstalledDesc; }
        }

        #endregion
    }
}
