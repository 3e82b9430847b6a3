using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The page that plans and follows the install. It has no Back, and no Exit while the engine applies;
    /// when applying is done, Exit ends the wizard.
    /// </summary>
    internal class InstallProgressViewModel : BaseWizardViewModel
    {
        #region Fields

        private BootstrapperApplication _bootstrap;

        private string _message;

        private int _progress;

        #endregion

        #region Constructors

        public InstallProgressViewModel(InstallerConfig installConfig, BootstrapperApplication bootstrap, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            _bootstrap = bootstrap;

            this.CanMovePrevious = false;
            this.ShowPrevious = false;
            this.ShowNext = false;

            _bootstrap.ApplyBegin += this.DoApplyBegin;
            _bootstrap.Progress += this.DoProgress;
            _bootstrap.ApplyComplete += this.DoApplyComplete;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.InstallProgress; }
        }

        public string Message
        {
            get { return _message; }
            private set { ChangeNotifyProperty(ref _message, value, true, "Message"); }
        }

        /// <summary>
        /// Gets the overall progress, in percent.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            private set { ChangeNotifyProperty(ref _progress, value, true, "Progress"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Plans the install as the page becomes current: InstallViewModel applies the plan.
        /// </summary>
        public override void Refresh()
        {
            this.Message = Resources.InstallProgress.InstallPreparing;
            _bootstrap.Engine.Plan(LaunchAction.Install);
        }

        #endregion

        #region Privates

        private void DoApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            this.IsBusy = true;
            this.CanExit = false;
            this.Message = Resources.InstallProgress.DescriptionRunning;
        }

        private void DoProgress(object sender, ProgressEventArgs e)
        {
            this.Progress = e.OverallPercentage;
        }

        // a restart stores the options, so that the relaunch after the reboot goes on with them
        private void DoApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            if (e.Restart == ApplyRestart.RestartRequired)
            {
                _installConfig.StoreOptions();
                this.Message = Resources.InstallProgress.RebootAndContinueMesg;
                e.Result = Result.Restart;
            }
            else if (e.Status >= 0)
            {
                this.Message = Resources.InstallProgress.DescriptionDoneGeneral;
            }
            else
            {
                this.Message = Resources.InstallProgress.UnexpectedError;
            }

            this.ExitLabel = Resources.InstallProgress.DoneButtonText;
            this.CanExit = true;
            this.IsBusy = false;
        }

        #endregion
    }
}
