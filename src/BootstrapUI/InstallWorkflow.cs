/*
 * Drives the install wizard. The constructor builds one view model per step over the shared
 * InstallerConfig, picks Install or Modify mode from whether a previous config exists, and chooses
 * the first page. MoveNext maps the current step to the next one using the config's AskFor checks.
 * Each page records in PreviousStep the step it was entered from, so MovePrevious retraces the
 * path one page at a time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.ViewModels;
using System.Windows;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI
{
    /// <summary>
    /// Modify is used when detection stored a PreviousConfig; the mode changes the wizard's first
    /// page and its final summary step.
    /// </summary>
    internal enum InstallWorkflowType
    {
        Install,
        Modify,
    }

    internal class InstallWorkflow : BaseChangeModel
    {
        private BootstrapperApplication _bootstrap;
        /// <summary>
        /// Built once by InitializePages; revisiting a step reuses the same view model together
        /// with its state.
        /// </summary>
        private Dictionary<InstallWorkflowStep, BaseWizardViewModel> _pages;
        private BaseWizardViewModel _currentPage;
        private InstallerConfig _installConfig;
        private InstallWorkflowType _workflowType;
        private IMessageBoxService _messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallWorkflow"/> class.
        /// </summary>
        /// <param name="installConfig">The installer configuration.</param>
        /// <param name="bootstrap">The bootstrapper application.</param>
        /// <param name="messageBoxService">The message box service.</param>
        public InstallWorkflow(InstallerConfig installConfig, BootstrapperApplication bootstrap, IMessageBoxService messageBoxService)
        {
            _installConfig = installConfig;
            _bootstrap = bootstrap;
            _messageBoxService = messageBoxService;
            // PreviousConfig is set by the bootstrapper when WixBundleInstalled is 1.
            if (this._installConfig.PreviousConfig != null)
            {
                this.Type = InstallWorkflowType.Modify;
            }
            else
            {
                this.Type = InstallWorkflowType.Install;
            }
            // Pages must exist before the start page is looked up below.
            InitializePages();

            if (this._installConfig.PreviousConfig != null)
            {
                // AskForHttpPorts is not a pure query. With no existing web install and the ports
                // at 80 and 443, if either port is in use it moves them to 6320 and 6321 and
                // returns whether those are busy.
                if (_installConfig.AskForHttpPorts())
                {
                    // Modify skips the license, welcome and folder pages and starts at either the
                    // ports page or the modify summary.
                    CurrentPage = _pages[InstallWorkflowStep.SetHTTPPorts];
                }
                else
                {
                    CurrentPage = _pages[InstallWorkflowStep.ModifyInstallSummary];
                }
            }
            else
            {
                // RebootResume is set by RestoreOptions after a reboot, so the restored choices go
                // straight to the progress page.
                if (!installConfig.RebootResume)
                {
                    CurrentPage = _pages[InstallWorkflowStep.LicenseAgreement];
                }
                else
                {
                    CurrentPage = _pages[InstallWorkflowStep.InstallProgress];
                }
            }

            // Because PreviousStep equals the page's own step, the inequality check in
            // MovePrevious fails and it returns false.
            CurrentPage.PreviousStep = CurrentPage.Step; // the first page has no Back
            CurrentPage.Refresh();
        }

        public InstallWorkflowType Type
        {
            get
            {
                return this._workflowType;
            }
            set
            {
                this._workflowType = value;
            }
        }

        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <value>
        /// The current page.
        /// </value>
        public BaseWizardViewModel CurrentPage
        {
            get
            {
                return _currentPage;
            }
            private set
            {
                this.ChangeNotifyProperty(ref this._currentPage, value, true, "CurrentPage");
            }
        }


        /// <summary>
        /// Moves the next.
        /// </summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            bool result = false;

            // Validate runs only when CanMoveNext is true; if either check fails, nothing changes
            // and false is returned.
            if (CurrentPage.CanMoveNext && CurrentPage.Validate())
            {
            
                var nextStep = CurrentPage.Step;
                // The summary step that closes the question pages depends on the mode; e.g. in
                // Modify, AskClientUrl leads to ModifyInstallSummary.
                InstallWorkflowStep lastStep = this._workflowType == InstallWorkflowType.Modify ? InstallWorkflowStep.ModifyInstallSummary : InstallWorkflowStep.InstallSummary;


                switch (CurrentPage.Step)
                {
                    case InstallWorkflowStep.LicenseAgreement:
                        nextStep = InstallWorkflowStep.Welcome;
                        break;

                    case InstallWorkflowStep.Welcome:
                        // In the shown InstallerConfig, AskForInstallFolder and AskForClientUrl
                        // both return true, so Welcome always leads to SelectInstallFolder and the
                        // ports page always leads on to AskClientUrl.
                        if (this._installConfig.AskForInstallFolder())
                        {
                            nextStep = InstallWorkflowStep.SelectInstallFolder;
                        }
                        else
                        {
                            if (this._installConfig.AskForHttpPorts())
                            {
                                nextStep = InstallWorkflowStep.SetHTTPPorts;
                            }
                            else if (this._installConfig.AskForClientUrl())
                            {
                                nextStep = InstallWorkflowStep.AskClientUrl;
                            }
                            else
                            {
                                nextStep = lastStep;
                            }
                        }

                        break;

                    case InstallWorkflowStep.SelectInstallFolder:
                        // AskForHttpPorts is evaluated again each time this page is left, so its
                        // port probing and any switch to 6320 and 6321 can run again.
                        if (this._installConfig.AskForHttpPorts())
                        {
                            nextStep = InstallWorkflowStep.SetHTTPPorts;
                        }
                        else
                        {
                            if (this._installConfig.AskForClientUrl())
                            {
                                nextStep = InstallWorkflowStep.AskClientUrl;
                            }
                            else
                            {
                                nextStep = lastStep;
                            }
                        }
                        break;

                    case InstallWorkflowStep.SetHTTPPorts:
                        if (this._installConfig.AskForClientUrl())
                        {
                            nextStep = InstallWorkflowStep.AskClientUrl;
                        }
                        else
                        {
                            nextStep = lastStep;
                        }
                        break;
                    case InstallWorkflowStep.AskClientUrl:
                        nextStep = lastStep;
                        break;

                    case InstallWorkflowStep.InstallSummary:
                        nextStep = InstallWorkflowStep.InstallProgress;
                        break;

                    case InstallWorkflowStep.ModifyInstallSummary:
                        nextStep = InstallWorkflowStep.InstallProgress;
                        break;

                    default:
                        // InstallProgress has no case, so calling MoveNext on it throws once
                        // CanMoveNext and Validate pass.
                        throw new NotSupportedException();
                }

                if (nextStep != CurrentPage.Step)
                {
                    result = true;
                    // The page being left becomes the new page's PreviousStep, which MovePrevious
                    // follows; e.g. moving from Welcome to SelectInstallFolder records Welcome
                    // there.
                    var previousStep = CurrentPage.Step;
                    this.CurrentPage = this._pages[nextStep];
                    this.CurrentPage.PreviousStep = previousStep;
                    this.CurrentPage.Refresh();
                }
            }

            return result;
        }

        /// <summary>
        /// Moves to the previous page.
        /// </summary>
        /// <returns></returns>
        public bool MovePrevious()
        {
            bool result = false;

            // Going back does not rewrite the target page's PreviousStep. That page keeps the
            // value set when MoveNext entered it, so repeated Back presses walk the whole path
            // taken.
            if (CurrentPage.CanMovePrevious && CurrentPage.PreviousStep != CurrentPage.Step)
            {
                result = true;
                this.CurrentPage = this._pages[this.CurrentPage.PreviousStep];
                this.CurrentPage.Refresh();
            }

            return result;
        }

        /// <summary>
        /// Initializes all of the pages.
        /// </summary>
        private void InitializePages()
        {
            // Add throws on a duplicate step, and a step missing here makes the lookups in the
            // constructor, MoveNext or MovePrevious throw KeyNotFoundException.
            _pages = new Dictionary<InstallWorkflowStep, BaseWizardViewModel>();

            // Every page gets the same InstallerConfig instance, so values entered on one page are
            // what later pages and the AskFor checks see.
            _pages.Add(InstallWorkflowStep.LicenseAgreement, new LicenseAgreementViewModel(this._installConfig, this._messageBoxService));
            _pages.Add(InstallWorkflowStep.Welcome, new WelcomeViewModel(this._installConfig, this._messageBoxService));
            _pages.Add(InstallWorkflowStep.SelectInstallFolder, new SelectInstallFolderViewModel(this._installConfig, new CommonSelectFolder(), this._messageBoxService));
            _pages.Add(InstallWorkflowStep.SetHTTPPorts, new SetHTTPPortsViewModel(this._installConfig, this._messageBoxService));
            _pages.Add(InstallWorkflowStep.AskClientUrl, new AskClientUrlViewModel(this._installConfig, this._messageBoxService));
            _pages.Add(InstallWorkflowStep.InstallSummary, new InstallSummaryViewModel(this._installConfig, this._messageBoxService));
            _pages.Add(InstallWorkflowStep.ModifyInstallSummary, new ModifyInstallSummaryViewModel(this._installConfig, this._messageBoxService));
            // Only the progress page receives the bootstrapper.
            _pages.Add(InstallWorkflowStep.InstallProgress, new InstallProgressViewModel(this._installConfig, _bootstrap, this._messageBoxService));
        }


    }
}
