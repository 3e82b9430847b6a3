/*
 * Drives UninstallViewModel and UpgradeViewModel against TestEngine, calling the engine callbacks
 * by hand in the order Burn would raise them. The tests check that a plan is requested first, that
 * Apply follows only after a successful OnPlanComplete, and that the upgrade pushes its options
 * into engine variables at OnPlanBegin and raises RequestExit only after OnApplyComplete.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BrareTra.RALNOTEC.BootstrapUI.ViewModels;

using Xunit;

namespace BrareTra.RALNOTEC.BootstrapUI.Tests
{
    public class UninstallUpgradeTests
    {
        /// <summary>
        /// Generic failure HRESULT, used as the plan status.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);

        [Fact]
        public void UninstallPlansUninstallAndAppliesOnlyASuccessfulPlan()
        {
            TestEngine engine = new TestEngine();
            IBootstrapperApplication bootstrap = TestEngine.CreateBootstrapper(engine);
            UninstallViewModel viewModel = new UninstallViewModel((BootstrapperApplication)bootstrap, null);

            viewModel.StartUninstall();
            Assert.Equal(LaunchAction.Uninstall, Assert.Single(engine.Plans));

            bootstrap.OnPlanComplete(E_FAIL);
            // A failed plan must not lead to Apply.
            Assert.Equal(0, engine.Applies);

            bootstrap.OnPlanComplete(0);
            // The same view model still responds after the failure, so a later successful plan
            // applies exactly once.
            Assert.Equal(1, engine.Applies);
        }

        [Fact]
        public void UpgradePlansInstallWithTheOptionsThenAppliesAndExits()
        {
            TestEngine engine = new TestEngine();
            IBootstrapperApplication bootstrap = TestEngine.CreateBootstrapper(engine);
            InstallerConfig config = new InstallerConfig { InstallFolder = "/opt/ium", ClientUrl = "https://ium.example/" };
            config.IISOptions.HttpPort = 6320;
            config.IISOptions.SSLPort = 6321;
            UpgradeViewModel viewModel = new UpgradeViewModel((BootstrapperApplication)bootstrap, config, null);
            bool exited = false;
            viewModel.RequestExit += (sender, e) => exited = true;

            viewModel.StartUpgrade();
            Assert.Equal(LaunchAction.Install, Assert.Single(engine.Plans));
            // Apply waits until planning completes.
            Assert.Equal(0, engine.Applies);

            // The argument is the package count. This callback is where the upgrade writes its
            // config into engine variables, with ports stored as numeric longs.
            bootstrap.OnPlanBegin(2);
            Assert.Equal("/opt/ium", engine.Variables["PAInstallFolder"]);
            Assert.Equal(6320L, engine.Variables["PAWebHttpPort"]);
            Assert.Equal(6321L, engine.Variables["PAWebSslPort"]);
            Assert.Equal("https://ium.example/", engine.Variables["PAClientUrl"]);

            bootstrap.OnPlanComplete(0);
            Assert.Equal(1, engine.Applies);
            // Exit waits until the apply has finished.
            Assert.False(exited);

            // Completion without a restart raises RequestExit.
            bootstrap.OnApplyComplete(0, ApplyRestart.None);
            Assert.True(exited);
        }
    }
}
