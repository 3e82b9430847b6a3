/*
 * Closing page of the linear workflow: the constructor hides Back and Next, disables Back and
 * relabels Exit, and the page's text is the general done message from the resources.
 */
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The last page of the linear install workflow: only Exit remains.
    /// </summary>
    internal class CompleteViewModel : BaseWizardViewModel
    {
        #region Constructors

        public CompleteViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            // Exit takes the done label, since here it ends a finished install.
            this.ExitLabel = Resources.InstallProgress.DoneButtonText;
            this.CanMovePrevious = false;
            this.ShowPrevious = false;
            this.ShowNext = false;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.Complete; }
        }

        public string Description
        {
            get { return Resources.InstallProgress.DescriptionDoneGeneral; }
        }

        #endregion
    }
}
