/*
 * Gives the folder page its own step in the linear install workflow; all behaviour comes from
 * SelectInstallFolderViewModel, and only the Step value differs.
 */
using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The install folder page of the linear install workflow.
    /// </summary>
    internal class DestinationFolderViewModel : SelectInstallFolderViewModel
    {
        #region Constructors

        /// <summary>
        /// Builds its own CommonSelectFolder, so callers pass only the config and the message
        /// service.
        /// </summary>
        public DestinationFolderViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, new CommonSelectFolder(), messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.DestinationFolder; }
        }

        #endregion
    }
}
