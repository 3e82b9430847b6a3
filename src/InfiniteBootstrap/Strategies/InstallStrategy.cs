/*
 * Starts the install either silently or with the wizard window. In silent mode it only asks the
 * engine to plan an install. Otherwise, on the dispatcher thread, it builds the install window, a
 * message service owned by that window and the install view model. It wires the model's exit
 * request to closing the window and the window's close to ending the dispatcher loop, then shows
 * the window and drops the splash screen.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using System;
using System.Windows;

using BrareTra.RALNOTEC.BootstrapUI.ViewModels;
using BrareTra.RALNOTEC.BootstrapUI.Views;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal class InstallStrategy : BaseStrategy
    {
        #region Public methods
        public override void Run()
        {
            if (this.IsSilent)
            {
                // do sil silently (in compliant with the command line)
                _bootstrap.Engine.Plan(LaunchAction.Install);
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                    {
                        InstallWindow view = new InstallWindow();
                        MessageBoxService messageService = new MessageBoxService(view);

                        InstallViewModel viewModel = new InstallViewModel(_bootstrap, _installConfig, messageService);
                        view.DataContext = viewModel;

                        viewModel.RequestExit += (d, e) => view.Close();

                        view.Closed += (closesender, closeargs) => this.Dispatcher.InvokeShutdown();
                        
                        view.Show();

                        _bootstrap.Engine.CloseSplashScreen();

                    });
            }
        }
        #endregion
    }
}
