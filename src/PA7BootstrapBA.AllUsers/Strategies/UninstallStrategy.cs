/*
 * Runs an uninstall either silently or after a yes/no prompt. Silent mode only plans the uninstall
 * with the engine. In interactive mode, a Yes builds the uninstall window and view model on the
 * dispatcher thread and starts planning at once, while a No shuts the dispatcher down so nothing
 * is removed.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using System;
using System.Windows;

using BrareTra.RALNOTEC.BootstrapUI.ViewModels;
using BrareTra.RALNOTEC.BootstrapUI.Views;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal class UninstallStrategy : BaseStrategy
    {
        #region Methods

        public override void Run()
        {
            if (this.IsSilent)
            {
                _bootstrap.Engine.Plan(LaunchAction.Uninstall);
            }
            else
            {
                if (ShowMessage(Resources.Wizard.AskUninstall, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                   Dispatcher.Invoke(() =>
                   {
                       _bootstrap.Engine.CloseSplashScreen(); // toggle the splash screen off.
                       UninstallWindow view = new UninstallWindow();
                       UninstallViewModel viewModel = new UninstallViewModel(_bootstrap, new MessageBoxService(view));

                       view.DataContext = viewModel;

                       // The exit request can be raised from an engine callback such as package
                       // detection, so the close is marshalled onto the dispatcher thread; closing
                       // then triggers the shutdown below.
                       viewModel.RequestExit += (d, e) => { this.Dispatcher.Invoke(() => view.Close()); };

                       view.Closed += (closesender, closeargs) => this.Dispatcher.InvokeShutdown();

                       view.Show();

                       viewModel.StartUninstall();
                   });
                }
                else
                {
                    this.Dispatcher.InvokeShutdown();
                }
            }
        }
        #endregion
    }
}
