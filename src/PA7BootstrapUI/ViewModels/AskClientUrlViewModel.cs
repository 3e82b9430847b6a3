/*
 * Binds the client URL page to the shared install options: the value is read and written straight
 * on the InstallerConfig, so the summary and later pages see it at once.
 */
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The page where the user gives the URL that clients reach the product at.
    /// </summary>
    internal class AskClientUrlViewModel : BaseWizardViewModel
    {
        #region Constructors

        public AskClientUrlViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            this.CanMoveNext = true;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.AskClientUrl; }
        }

        public string ClientUrl
        {
            get { return _installConfig.ClientUrl; }
            set
            {
                _installConfig.ClientUrl = value;
                // The change is raised by hand because no field of this view model changes; true
                // has the name checked against this type's properties.
                OnPropertyChanged("ClientUrl", true);
            }
        }

        #endregion
    }
}
