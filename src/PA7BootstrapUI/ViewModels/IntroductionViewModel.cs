using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The first page of the linear install workflow: the welcome page.
    /// </summary>
    internal class IntroductionViewModel : WelcomeViewModel
    {
        #region Constructors

        public IntroductionViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.Introduction; }
        }

        #endregion
    }
}
