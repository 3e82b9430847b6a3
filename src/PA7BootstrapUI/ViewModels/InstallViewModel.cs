/*
 * Backs the install window: it owns the page workflow, exposes its current page and wizard
 * navigation as bindable commands, and reacts to engine planning. When the engine begins planning,
 * it copies the chosen install folder, web ports and client URL from the shared InstallerConfig
 * into engine variables; when planning succeeds, it starts applying. Workflow page changes are
 * re-raised as this model's own CurrentPage change so the bound view refreshes. Exit is gated by
 * the current page's CanExit flag, both for the exit command and for window closing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;
using System.Windows;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;


namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    internal class InstallViewModel : BaseViewModel
    {
        #region Fields

        private string _productVersion;

        private BootstrapperApplication _bootstrap;

        private BootstrapUI.InstallWorkflow _workflow;

        private InstallerConfig _installConfig;

        private IMessageBoxService _messageBoxService;

        #endregion

        #region Constructors

        public InstallViewModel(BootstrapperApplication bootstrapper, InstallerConfig installConfig, IMessageBoxService messageService)
        {
            _bootstrap = bootstrapper;
            _installConfig = installConfig;
            _messageBoxService = messageService;

            // Subscribed once per instance and never detached here, so each InstallViewModel
            // created adds another pair of engine handlers.
            _bootstrap.PlanBegin += this.DoPlanBegin;
            _bootstrap.PlanComplete += this.DoPlanComplete;

            Bootstrapper.Engine.Log(LogLevel.Verbose, "install view model constructor.");

            _workflow = new BootstrapUI.InstallWorkflow(_installConfig, _bootstrap, messageService);
            // Forwards the workflow's CurrentPage notifications; without it the view would keep
            // showing the first page.
            _workflow.PropertyChanged += this.DoWorkflowPropertyChanged;

            this.ExitCommand         = new RelayCommand(() => this.OnRequestExit());
            this.MoveNextCommand     = new RelayCommand(() => this.MoveNextExecute());
            this.MovePreviousCommand = new RelayCommand(() => this.MovePreviousExecute());
            this.ShowGuidesCommand   = new RelayCommand(() => this.ShowGuidesExecute());
        }

        #endregion

        #region Properties

        public BootstrapperApplication Bootstrapper
        {
            get { return _bootstrap; }
        }

        public BaseWizardViewModel CurrentPage
        {
            get { return _workflow.CurrentPage; }
        }

        public string ProductVersion
        {
            get
            {
                if (String.IsNullOrEmpty(_productVersion))
                {
                    Version version = typeof(InfiniteBootstrap).Assembly.GetName().Version;
                    _productVersion = String.Format("v{0}.{1}.{2}", version.Major, version.Minor, version.Build);
                }

                return _productVersion;
            }
        }

        #endregion

        #region Bindable commands

        public RelayCommand ExitCommand { get; private set; }

        public RelayCommand MoveNextCommand { get; private set; }

        public RelayCommand MovePreviousCommand { get; private set; }

        public RelayCommand ShowGuidesCommand { get; private set; }

        #endregion

        #region Methods

        public void MoveNextExecute()
        {
            _workflow.MoveNext();
        }

        public void MovePreviousExecute()
        {
            _workflow.MovePrevious();
        }

        public void ShowGuidesExecute()
        {
            // Opens the help page with the system's default handler; any failure, such as no
            // registered browser, is ignored so the wizard keeps running.
            try
            {
                Process.Start("http://help.example/Help/Content/Home.htm");
            }
            catch
            {
            }
        }

        #endregion

        #region Event Handlers

        public event EventHandler RequestExit;

        #endregion

        #region Privates

        private void OnRequestExit()
        {
            // The exit request is raised only when the current page allows it; otherwise the
            // command does nothing.
            if (this.CurrentPage.CanExit)
            {
                EventHandler handler = this.RequestExit;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public override bool HandleWindowClosing()
        {
            // Returns the same CanExit flag, so window closing and the exit command follow one
            // rule.
            return this.CurrentPage.CanExit;
        }

        private void DoPlanBegin(object sender, PlanBeginEventArgs e)
        {
            // pass the install folder to utility via user variable
            if (String.IsNullOrEmpty(_installConfig.InstallFolder))
            {
                // An empty string rather than null is stored, so the engine variable is always set
                // even when no folder was chosen.
                _bootstrap.Engine.StringVariables["PAInstallFolder"] = "";
            }
            else
            {
                _bootstrap.Engine.StringVariables["PAInstallFolder"] = _installConfig.InstallFolder;
            }

            // Ports and client URL are copied unconditionally from the config at plan time, so
            // whatever the wizard pages left in the config before planning is what the engine
            // sees.
            _bootstrap.Engine.NumericVariables["PAWebHttpPort"] = _installConfig.IISOptions.HttpPort;
            _bootstrap.Engine.NumericVariables["PAWebSslPort"] = _installConfig.IISOptions.SSLPort;
            _bootstrap.Engine.StringVariables["PAClientUrl"] = _installConfig.ClientUrl;

            Bootstrapper.Engine.Log(LogLevel.Verbose, "DoPlanBegin sender:" + (sender != null ? sender.ToString() : null));

            string installFolder = _installConfig.InstallFolder;

            Bootstrapper.Engine.Log(LogLevel.Verbose, "DoPlanBegin:" + e.PackageCount.ToString());
            Bootstrapper.Engine.Log(LogLevel.Verbose, "DoPlanBegin PAE install folder:" + installFolder);

            // Only logged: the web subfolder check does not affect planning.
            bool webFolderExists = !String.IsNullOrEmpty(installFolder) && Directory.Exists(Path.Combine(installFolder, "web"));

            Bootstrapper.Engine.Log(LogLevel.Verbose, "DoPlanBegin PAE exist web folder:" + webFolderExists.ToString());
        }

        // when we finish planning, go ahead and kick off the install
        private void DoPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // A negative status is a failed plan, in which case nothing is applied; IntPtr.Zero
            // passes no parent window handle.
            if (e.Status >= 0)
            {
                _bootstrap.Engine.Apply(IntPtr.Zero);
            }
        }

        private void DoWorkflowPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage")
            {
                OnPropertyChanged("CurrentPage", true);
            }
        }

        #endregion
    }
}
