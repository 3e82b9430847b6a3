/*
 * Drives the install wizard's view models against a TestEngine instead of Burn, raising engine
 * events by hand through the IBootstrapperApplication interface of InfiniteBootstrap. Each test
 * gets a fresh engine, bootstrapper and InstallerConfig, and the tests read back the plans,
 * applies and variables the engine recorded. Stored options are deleted before and after each
 * test, so only the restart test sees them, and only after it stores them itself.
 */
using System;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BrareTra.RALNOTEC.BootstrapUI.ViewModels;

using Xunit;

namespace BrareTra.RALNOTEC.BootstrapUI.Tests
{
    public class InstallWizardTests : IDisposable
    {
        /// <summary>
        /// The unchecked cast makes this HRESULT a negative int, so the `Status &gt;= 0` test in
        /// DoApplyComplete goes to the error message.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);

        private readonly TestEngine _engine = new TestEngine();
        private readonly InfiniteBootstrap _bootstrap;
        private readonly InstallerConfig _config = new InstallerConfig();

        public InstallWizardTests()
        {
            _bootstrap = TestEngine.CreateBootstrapper(_engine);

            // as detection leaves it when the web ports are shared with another product: they are never asked for
            _config.InstallFolder = "/opt/ium";
            _config.ClientUrl = "https://ium.example/";
            _config.ExistingWebInstall = true;
            _config.IISOptions.HttpPort = 8080;
            _config.IISOptions.SSLPort = 8443;
            // Clears options left by an earlier run; otherwise a stored restart state could make a
            // wizard open on its progress page.
            _config.DeleteOptions();
        }

        public void Dispose()
        {
            _config.DeleteOptions();
        }

        /// <summary>
        /// Builds the wizard as InstallStrategy does.
        /// </summary>
        private InstallViewModel CreateWizard(InstallerConfig config)
        {
            // A null message box service means no test may reach a message box.
            return new InstallViewModel(_bootstrap, config, null);
        }

        private InstallProgressViewModel OpenModifyProgress()
        {
            // A PreviousConfig marks the run as a modify, which opens on its summary page; one
            // Next then reaches the progress page, and OnApplyBegin makes that page busy with Exit
            // disabled.
            _config.PreviousConfig = _config.Copy();
            InstallViewModel wizard = this.CreateWizard(_config);
            wizard.MoveNextCommand.Execute(null);
            ((IBootstrapperApplication)_bootstrap).OnApplyBegin();
            return Assert.IsType<InstallProgressViewModel>(wizard.CurrentPage);
        }

        [Fact]
        public void FreshInstallWalksThePagesToPlanAndApply()
        {
            InstallViewModel wizard = this.CreateWizard(_config);
            // Previous on the first page is expected to leave the licence page current.
            wizard.MovePreviousCommand.Execute(null);
            LicenseAgreementViewModel licence = Assert.IsType<LicenseAgreementViewModel>(wizard.CurrentPage);

            licence.LicenseAccepted = true;
            wizard.MoveNextCommand.Execute(null);
            Assert.IsType<WelcomeViewModel>(wizard.CurrentPage);
            wizard.MovePreviousCommand.Execute(null);
            Assert.Same(licence, wizard.CurrentPage);
            wizard.MoveNextCommand.Execute(null);
            wizard.MoveNextCommand.Execute(null);
            ((SelectInstallFolderViewModel)wizard.CurrentPage).InstallFolder = "/srv/ium";
            wizard.MoveNextCommand.Execute(null);
            ((AskClientUrlViewModel)wizard.CurrentPage).ClientUrl = "https://ium.example/client/";
            wizard.MoveNextCommand.Execute(null);
            Assert.IsType<InstallSummaryViewModel>(wizard.CurrentPage);
            // Nothing is planned before Next leaves the summary; entering the progress page calls
            // Refresh, which plans once.
            Assert.Empty(_engine.Plans);

            wizard.MoveNextCommand.Execute(null);
            InstallProgressViewModel progress = Assert.IsType<InstallProgressViewModel>(wizard.CurrentPage);
            Assert.Equal(LaunchAction.Install, Assert.Single(_engine.Plans));

            IBootstrapperApplication engineEvents = _bootstrap;
            // The variables are expected to be written on OnPlanBegin, and Apply to follow
            // OnPlanComplete exactly once. The ports come from the config because
            // ExistingWebInstall skips asking for them.
            engineEvents.OnPlanBegin(2);
            engineEvents.OnPlanComplete(0);
            Assert.Equal("/srv/ium", _engine.Variables["PAInstallFolder"]);
            Assert.Equal(8080L, _engine.Variables["PAWebHttpPort"]);
            Assert.Equal(8443L, _engine.Variables["PAWebSslPort"]);
            Assert.Equal("https://ium.example/client/", _engine.Variables["PAClientUrl"]);
            Assert.Equal(1, _engine.Applies);

            bool exited = false;
            wizard.RequestExit += (sender, e) => exited = true;
            engineEvents.OnApplyBegin();
            // The second argument is the overall percentage, so Progress reads 50, not 40.
            engineEvents.OnProgress(40, 50);
            Assert.Equal(50, progress.Progress);
            // While applying, CanExit is false, so Exit must not raise RequestExit and the
            // window's closing is refused.
            wizard.ExitCommand.Execute(null);
            Assert.False(exited);
            Assert.False(wizard.HandleWindowClosing());

            // Status 0 is not negative, so the done message and the done label are shown and Exit
            // is enabled again.
            engineEvents.OnApplyComplete(0, ApplyRestart.None);
            Assert.Equal(Resources.InstallProgress.DescriptionDoneGeneral, progress.Message);
            Assert.Equal(Resources.InstallProgress.DoneButtonText, progress.ExitLabel);
            wizard.ExitCommand.Execute(null);
            Assert.True(exited);
        }

        [Fact]
        public void ModifyOpensOnItsSummary()
        {
            _config.InstallFolder = null;
            _config.PreviousConfig = _config.Copy();
            InstallViewModel wizard = this.CreateWizard(_config);
            Assert.IsType<ModifyInstallSummaryViewModel>(wizard.CurrentPage);

            // The modify summary has no page behind it, so Previous leaves it current.
            wizard.MovePreviousCommand.Execute(null);
            Assert.IsType<ModifyInstallSummaryViewModel>(wizard.CurrentPage);

            wizard.MoveNextCommand.Execute(null);
            Assert.IsType<InstallProgressViewModel>(wizard.CurrentPage);
            Assert.Equal(LaunchAction.Install, Assert.Single(_engine.Plans));

            // planning with no install folder passes an empty one
            ((IBootstrapperApplication)_bootstrap).OnPlanBegin(2);
            Assert.Equal("", _engine.Variables["PAInstallFolder"]);
        }

        [Fact]
        public void LinearWorkflowGoesBackOnePage()
        {
            // The workflow here is built directly, without InstallViewModel, and stepped through
            // its own MoveNext and MovePrevious. From the first page, three Nexts should reach the
            // IIS options; each Previous should then step back one page.
            ViewModels.InstallWorkflow workflow = new ViewModels.InstallWorkflow(_config, _bootstrap, null);
            workflow.MoveNext();
            workflow.MoveNext();
            workflow.MoveNext();
            Assert.IsType<IISOptionsViewModel>(workflow.CurrentPage);

            workflow.MovePrevious();
            Assert.IsType<DestinationFolderViewModel>(workflow.CurrentPage);
            workflow.MovePrevious();
            Assert.IsType<PrerequisiteViewModel>(workflow.CurrentPage);
        }

        [Fact]
        public void RestartStoresTheOptionsAndTheRelaunchResumesOnTheProgressPage()
        {
            InstallProgressViewModel progress = this.OpenModifyProgress();

            // A required restart is expected to answer Result.Restart and to store the options for
            // the relaunch.
            Assert.Equal(Result.Restart, ((IBootstrapperApplication)_bootstrap).OnApplyComplete(0, ApplyRestart.RestartRequired));
            Assert.Equal(Resources.InstallProgress.RebootAndContinueMesg, progress.Message);

            // the relaunch after the reboot, as Run does on Command.Resume Reboot
            TestEngine engine = new TestEngine();
            InfiniteBootstrap bootstrap = TestEngine.CreateBootstrapper(engine);
            // A new engine, bootstrapper and config model the relaunched process; the only link to
            // the old one is the stored options.
            InstallerConfig restored = new InstallerConfig();
            restored.RestoreOptions();
            InstallViewModel wizard = new InstallViewModel(bootstrap, restored, null);

            // The restored wizard should open on the progress page and plan at once, with Previous
            // disabled.
            Assert.IsType<InstallProgressViewModel>(wizard.CurrentPage);
            Assert.Equal(LaunchAction.Install, Assert.Single(engine.Plans));
            wizard.MovePreviousCommand.Execute(null);
            Assert.IsType<InstallProgressViewModel>(wizard.CurrentPage);

            ((IBootstrapperApplication)bootstrap).OnPlanBegin(2);
            // The values planned come from the options stored before the restart, set in the
            // constructor.
            Assert.Equal("/opt/ium", engine.Variables["PAInstallFolder"]);
            Assert.Equal(8443L, engine.Variables["PAWebSslPort"]);
        }

        [Fact]
        public void FailedApplyTellsOfTheError()
        {
            InstallProgressViewModel progress = this.OpenModifyProgress();
            // Exit stays off until the apply completes, whatever its status.
            Assert.False(progress.CanExit);

            ((IBootstrapperApplication)_bootstrap).OnApplyComplete(E_FAIL, ApplyRestart.None);

            Assert.Equal(Resources.InstallProgress.UnexpectedError, progress.Message);
            Assert.True(progress.CanExit);
        }

        [Fact]
        public void NextWaitsForTheLicenceAndAFolder()
        {
            InstallViewModel wizard = this.CreateWizard(_config);
            LicenseAgreementViewModel licence = (LicenseAgreementViewModel)wizard.CurrentPage;
            // Next is blocked until the licence is accepted.
            wizard.MoveNextCommand.Execute(null);
            Assert.Same(licence, wizard.CurrentPage);

            licence.LicenseAccepted = true;
            wizard.MoveNextCommand.Execute(null);
            wizard.MoveNextCommand.Execute(null);
            SelectInstallFolderViewModel folder = Assert.IsType<SelectInstallFolderViewModel>(wizard.CurrentPage);
            // An empty folder is expected to keep Next blocked on the folder page.
            folder.InstallFolder = "";
            wizard.MoveNextCommand.Execute(null);
            Assert.Same(folder, wizard.CurrentPage);
        }
    }
}
