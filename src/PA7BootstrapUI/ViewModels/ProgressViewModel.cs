/*
 * Reuses the planning and progress page as the linear workflow's progress step, reporting a
 * different Step.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The progress page of the linear install workflow.
    /// </summary>
    internal class ProgressViewModel : InstallProgressViewModel
    {
        #region Constructors

        /// <summary>
        /// Takes bootstrap first, unlike its base, and passes the arguments on in the base's order.
        /// </summary>
        public ProgressViewModel(BootstrapperApplication bootstrap, InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, bootstrap, messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.Progress; }
        }

        #endregion
    }
}
