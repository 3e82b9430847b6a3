/*
 * Reuses the HTTP and SSL ports page, with its port fields and in-use check, as the IIS options
 * step of the linear install workflow; it changes nothing but the Step it reports.
 */
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The web ports page of the linear install workflow.
    /// </summary>
    internal class IISOptionsViewModel : SetHTTPPortsViewModel
    {
        #region Constructors

        public IISOptionsViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.IISOptions; }
        }

        #endregion
    }
}
