/*
 * Welcome page: it holds no data of its own, and its constructor opens Next at once so the user
 * can go straight on.
 */
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The welcome page of an install.
    /// </summary>
    internal class WelcomeViewModel : BaseWizardViewModel
    {
        #region Constructors

        public WelcomeViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            // Nothing on this page needs input before moving on.
            this.CanMoveNext = true;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.Welcome; }
        }

        #endregion
    }
}
