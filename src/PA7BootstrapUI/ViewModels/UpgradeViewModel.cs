/*
 * Backs the upgrade window and carries an upgrade through plan, apply and exit. StartUpgrade plans
 * an ordinary install. When planning begins, the install folder, web ports and client URL are
 * copied from the shared InstallerConfig into engine variables; a successful plan starts applying,
 * and once applying ends the model raises RequestExit whatever the outcome. Engine errors are
 * shown straight to the user.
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
    internal class UpgradeViewModel : BaseViewModel
    {
        #region Fields

        private BootstrapperApplication _bootstrap;

        private InstallerConfig _installConfig;

        private IMessageBoxService _messageBoxService;

        #endregion

        #region Constructors

        public UpgradeViewModel(BootstrapperApplication bootstrapper, InstallerConfig installConfig, IMessageBoxService messageService)
        {
            _bootstrap = bootstrapper;
            _installConfig = installConfig;
            _messageBoxService = messageService;

            _bootstrap.PlanBegin += this.DoPlanBegin;
            _bootstrap.PlanComplete += this.DoPlanComplete;
            _bootstrap.ApplyComplete += this.DoApplyComplete;
            _bootstrap.Error += this.DoError;

            // Ends the process immediately with code 0, skipping RequestExit.
            this.ExitCommand    = new RelayCommand(() => Environment.Exit(0));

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

        #endregion

        #region Bindable commands

        public void StartUpgrade()
        {
            // Plans Install, not a separate upgrade action; removing the older bundle is left to
            // the related-bundle handling in UpgradeStrategy.
            _bootstrap.Engine.Plan(LaunchAction.Install);
        }

        #endregion

        #region Methods

        private MessageBoxResult ShowMessage(string message, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            return _messageBoxService.ShowMessage(message, buttons);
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
            // Returns true unconditionally, so closing does not depend on upgrade progress.
            return true;
        }

        private void DoPlanBegin(object sender, PlanBeginEventArgs e)
        {
            // pass the ui folder to utility via user variable
            if (String.IsNullOrEmpty(_installConfig.InstallFolder))
            {
                // Stores an empty string rather than null so the engine variable is always
                // defined.
                _bootstrap.Engine.StringVariables["PAInstallFolder"] = "";
            }
            else
            {
                _bootstrap.Engine.StringVariables["PAInstallFolder"] = _installConfig.InstallFolder;
            }

            // Ports and client URL are taken from the config as it stands when planning begins.
            _bootstrap.Engine.NumericVariables["PAWebHttpPort"] = _installConfig.IISOptions.HttpPort;
            _bootstrap.Engine.NumericVariables["PAWebSslPort"] = _installConfig.IISOptions.SSLPort;
            _bootstrap.Engine.StringVariables["PAClientUrl"] = _installConfig.ClientUrl;
            
            _bootstrap.Engine.Log(LogLevel.Debug, "DoPlanBegin:" + e.PackageCount.ToString());
        }

        private void DoPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // A negative status is a failed plan; nothing is applied and, with no else branch,
            // nothing is logged or shown.
            if (e.Status >= 0)
            {
                _bootstrap.Engine.Apply(IntPtr.Zero);

                Bootstrapper.Engine.Log(LogLevel.Debug, "DoPlanComplete apply start.");
            }
        }

        private void DoApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // Raised on success and failure alike, since the status is not checked; the strategy's
            // handler then closes the window, which shuts the dispatcher down.
            this.OnRequestExit();
        }

        private void DoError(object sender, ErrorEventArgs e)
        {
            // Uses the static WPF MessageBox directly instead of the injected message service, so
            // the box has no owner window.
            MessageBox.Show(e.ErrorMessage);
        }
        #endregion
    }
}
