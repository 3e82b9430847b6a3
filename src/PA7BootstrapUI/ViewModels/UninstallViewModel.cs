/*
 * Backs the uninstall window and drives the engine through uninstall. A successful uninstall plan
 * leads straight to applying it, and when apply completes the bootstrapper dispatcher is shut down
 * whatever the result, after an error message on failure. Package detection for the
 * PaWebAdminSetup package can also trigger the flow: a found package leads to a yes/no prompt
 * before planning, and a missing one to an error and an exit request. Engine errors are shown to
 * the user as they arrive.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    internal class UninstallViewModel : BaseViewModel
    {
        #region Fields

        private BootstrapperApplication _bootstrap;

        private IMessageBoxService _messageBoxService;

        #endregion

        #region Constructors

        public UninstallViewModel(BootstrapperApplication bootstrapper, IMessageBoxService messageService)
        {
            _bootstrap = bootstrapper;
            _messageBoxService = messageService;

            _bootstrap.DetectPackageComplete += this.DoUninstallDetectionComplete;
            _bootstrap.PlanBegin += this.DoPlanBegin;
            _bootstrap.PlanComplete += this.DoPlanComplete;
            _bootstrap.ApplyComplete += this.DoApplyComplete;
            _bootstrap.Error += this.DoError;

            // Exits the whole process with code 0 at once, bypassing RequestExit and any window
            // closing logic.
            this.ExitCommand      = new RelayCommand(() => Environment.Exit(0));
            this.UninstallCommand = new RelayCommand(() => this.StartUninstall());

            Bootstrapper.Engine.Log(LogLevel.Debug, "Init Bootstrapper ok.");
        }

        #endregion

        #region Properties

        public BootstrapperApplication Bootstrapper
        {
            get { return _bootstrap; }
        }

        #endregion

        #region Bindable commands

        public RelayCommand ExitCommand { get; private set; }

        public RelayCommand UninstallCommand { get; private set; }

        #endregion

        #region Bindable commands

        public void Uninstall()
        {
            // A No plans nothing; it only raises RequestExit, which the uninstall strategy turns
            // into closing the window.
            if (ShowMessage(Resources.Wizard.AskUninstall, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                this.StartUninstall();
            }
            else
            {
                this.OnRequestExit();
            }
        }

        public void StartUninstall()
        {
            // Only starts planning; applying follows from DoPlanComplete once the plan succeeds.
            _bootstrap.Engine.Plan(LaunchAction.Uninstall);
        }

        #endregion

        #region Event Handlers

        public event EventHandler RequestExit;

        #endregion

        #region Privates

        private void OnRequestExit()
        {
            EventHandler handler = this.RequestExit;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public override bool HandleWindowClosing()
        {
            // Returns true unconditionally, unlike the install model, which defers to the current
            // page.
            return true;
        }

        private MessageBoxResult ShowMessage(string message, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            return _messageBoxService.ShowMessage(message, buttons);
        }

        private void DoUninstallDetectionComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // Detection reports every package; only this package id decides whether the uninstall
            // may go ahead, and all others are ignored.
            if (e.PackageId != "PaWebAdminSetup")
            {
                return;
            }
            
            // A non-negative status counts as found and leads to the confirmation prompt; a
            // negative one shows the missing-uninstaller message and requests exit without
            // planning.
            if (e.Status >= 0) // if the uninstaller detection is ok
            {
                this.Uninstall();
            }
            else // uninstaller is not detected
            {
                ShowMessage(Resources.Wizard.ErrorMissingUninstaller);

                OnRequestExit();
            }
        }

        private void DoPlanBegin(object sender, PlanBeginEventArgs e)
        {
            Bootstrapper.Engine.Log(LogLevel.Debug, "DoPlanBegin:" + e.PackageCount.ToString());
        }

        // when we finish planning, go ahead and kick off the install
        private void DoPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            Bootstrapper.Engine.Log(LogLevel.Debug, "DoPlanComplete");

            // On a failed plan nothing is applied and the status is only logged.
            if (e.Status >= 0)
            {
                _bootstrap.Engine.Apply(IntPtr.Zero);

                Bootstrapper.Engine.Log(LogLevel.Debug, "DoPlanComplete apply start.");
            }
            else
            {
                Bootstrapper.Engine.Log(LogLevel.Debug, "DoPlanComplete failed." + e.Status);
            }
        }

        private void DoApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // The failure message is shown before shutdown; a successful apply shuts down without
            // a message.
            if (e.Status < 0)
            {
                ShowMessage(Resources.InstallProgress.UnexpectedError);
            }

            // Shutdown happens on both outcomes.
            InfiniteBootstrap.BootstrapperDispatcher.InvokeShutdown();
        }

        private void DoError(object sender, ErrorEventArgs e)
        {
            // Each engine error is shown with only the OK button, through the window's message
            // service.
            ShowMessage(e.ErrorMessage);
        }
        #endregion
    }
}
