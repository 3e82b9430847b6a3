/*
 * Performs an upgrade by planning an ordinary install while an engine hook turns unplanned related
 * bundles into removals, so the older bundle is taken away. Initialize must run before Run so the
 * hook is attached for both silent and interactive runs, and Cleanup detaches it again.
 * Interactively the user confirms first: a Yes shows the upgrade window and starts planning, and a
 * No shuts the dispatcher down.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using System;

using System.Windows;
using System.Windows.Threading;

using BrareTra.RALNOTEC.BootstrapUI.ViewModels;
using BrareTra.RALNOTEC.BootstrapUI.Views;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal class UpgradeStrategy : BaseStrategy
    {
        #region Initialization

        public override void Initialize(BootstrapperApplication bootstrap, InstallerConfig installConfig)
        {
            base.Initialize(bootstrap, installConfig);

            // Attached here rather than in Run so the silent path, which plans straight away,
            // still gets the related-bundle override.
            _bootstrap.PlanRelatedBundle += DoPlanRelatedBundle;
        }

        #endregion

        #region Methods

        public override void Run()
        {
            if (this.IsSilent)
            {
                _bootstrap.Engine.Plan(LaunchAction.Install);
            }
            else
            {
                if (ShowMessage(Resources.Upgrade.AskUpgrade, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Dispatcher.Invoke(() =>
                    {
                        _bootstrap.Engine.CloseSplashScreen(); // toggle the splash screen off.

                        UpgradeWindow view = new UpgradeWindow();
                        UpgradeViewModel viewModel = new UpgradeViewModel(_bootstrap, _installConfig, new MessageBoxService(view));

                        view.DataContext = viewModel;

                        // Marshalled onto the dispatcher because the view model raises this from
                        // the engine's apply-complete callback.
                        viewModel.RequestExit += (d, e) => { this.Dispatcher.Invoke(() => view.Close()); };

                        view.Closed += (closesender, closeargs) => this.Dispatcher.InvokeShutdown();

                        view.Show();

                        viewModel.StartUpgrade();
                    });
                }
                else
                {
                    this.Dispatcher.InvokeShutdown();
                }
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();

            _bootstrap.PlanRelatedBundle -= DoPlanRelatedBundle;
        }

        #endregion

        #region Privates

        // n.b. it may happen for some reason that the requested state is none, in which case
        // the related bundle just won't be acted on (neither added nor removed)
        private void DoPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e)
        {
            // Forcibly remove old version.
            // Upgrade will silently affect older bundle.
            if (e.State == RequestState.None)
            {
                // Only None is rewritten; any state the engine already chose, such as Present, is
                // left untouched.
                e.State = RequestState.Absent;
            }
        }
        #endregion
    }
}
