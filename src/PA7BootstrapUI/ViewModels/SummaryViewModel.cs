/*
 * Reuses the install summary page, which shows the shared InstallerConfig through Config, as the
 * summary step of the linear workflow; only the reported Step differs.
 */
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The summary page of the linear install workflow.
    /// </summary>
    internal class SummaryViewModel : InstallSummaryViewModel
    {
        #region Constructors

        public SummaryViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.Summary; }
        }

        #endregion
    }
}
