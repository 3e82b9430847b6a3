/*
 * Drives the install wizard as a fixed, ordered list of seven page view models sharing one
 * InstallerConfig and message service: introduction, prerequisites, destination folder,
 * IISOptions, summary, progress and completion. The current page is tracked both by list index and
 * by step. Every move goes through ChangeCurrentPage, which maps the step back to a list position,
 * records the predecessor's step on the new page and raises CurrentPage changed. Forward moves
 * require the current page to validate, and backward moves use the step that the page being left
 * recorded on entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;

using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

using BrareTra.RALNOTEC.BootstrapUI.Views;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// Only the first seven values map to pages; ChangeCurrentPage sends any later value to the
    /// introduction page.
    /// </summary>
    internal enum InstallWorkflowStep
    {
        Introduction,
        Prerequisite,
        DestinationFolder,
        IISOptions,
        Summary,
        Progress,
        Complete,
        LicenseAgreement,
        Welcome,
        SelectInstallFolder,
        SetHTTPPorts,
        AskClientUrl,
        InstallSummary,
        ModifyInstallSummary,
        InstallProgress,
    }

    internal class InstallWorkflow : INotifyPropertyChanged
    {
        #region Fields

        Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication _bootstrap;

        IMessageBoxService _messageBoxService;

        #endregion

        #region Constructors

        public InstallWorkflow(InstallerConfig installConfig, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication bootstrap, IMessageBoxService messageService)
        {
            _bootstrap = bootstrap;
            _messageBoxService = messageService;
            _installConfig = installConfig;

            // creating  page model list in order
            _pageModels = new List<BaseWizardViewModel>();

            IntroductionViewModel introVM = new IntroductionViewModel(installConfig, messageService);
            _pageModels.Add(introVM);

            PrerequisiteViewModel preVM = new PrerequisiteViewModel(installConfig, messageService);
            _pageModels.Add(preVM);

            DestinationFolderViewModel destinationVM = new DestinationFolderViewModel(installConfig, messageService);
            _pageModels.Add(destinationVM);

            IISOptionsViewModel portsVM = new IISOptionsViewModel(installConfig, messageService);
            _pageModels.Add(portsVM);

            SummaryViewModel summaryVM = new SummaryViewModel(installConfig, messageService);
            _pageModels.Add(summaryVM);

            // The progress page is the only one given the bootstrapper, alongside the config and
            // message service.
            ProgressViewModel progressVM = new ProgressViewModel(bootstrap, installConfig, messageService);
            _pageModels.Add(progressVM);

            CompleteViewModel completeVM = new CompleteViewModel(installConfig, messageService);
            _pageModels.Add(completeVM);

            // default first page is intro
            ChangeCurrentPage(InstallWorkflowStep.Introduction);
        }

        #endregion

        #region Properties

        public InstallerConfig InstallConfig
        {
            get { return _installConfig; }
        }

        public BaseWizardViewModel CurrentPage
        {
            get
            {
                // Falls back to the first page if nothing is selected yet; once the constructor
                // has run, ChangeCurrentPage has already set one.
                if (_currentViewModel == null)
                {
                    _currentViewModel = _pageModels[0];
                }

                return _currentViewModel;
            }
        }

        #endregion

        #region Event handlers

        #endregion

        #region Methods

        public void MoveNext()
        {
            // The bound check comes first, so the last page is never validated; from the Complete
            // page at index 6, 7 < 7 fails and nothing happens. A page that fails Validate keeps
            // the wizard where it is.
            if (_currentPageIndex + 1 < _pageModels.Count && CurrentPage.Validate())
            {
                _currentViewModel = _pageModels[_currentPageIndex + 1];

                _currentPageIndex += 1;

                // The new page's Step decides the final position: ChangeCurrentPage resets both
                // the index and the view model from it, so each page's Step must match its place
                // in the list.
                ChangeCurrentPage(_currentViewModel.Step);
            }
        }

        public void MovePrevious()
        {
            // At the first page (index 0) there is nothing earlier and the call is ignored.
            if (_currentPageIndex - 1 >= 0)
            {
                _currentViewModel = _pageModels[_currentPageIndex - 1];

                _currentPageIndex -= 1;

                // Moves to the step recorded on the page being left, not simply to the lower
                // index: leaving Summary (index 4) uses its PreviousStep, IISOptions, which
                // ChangeCurrentPage maps back to index 3.
                ChangeCurrentPage(_pageModels[_currentPageIndex + 1].PreviousStep);
            }
        }

        private void ChangeCurrentPage(InstallWorkflowStep step)
        {
            _currentStep = step;

            switch (_currentStep)
            {
                case InstallWorkflowStep.Introduction:
                    {
                        _currentViewModel = _pageModels[0];
                        _currentPageIndex = 0;
                        break;
                    }
                case InstallWorkflowStep.Prerequisite:
                    {
                        _currentViewModel = _pageModels[1];
                        _currentPageIndex = 1;
                        break;
                    }
                case InstallWorkflowStep.DestinationFolder:
                    {
                        _currentViewModel = _pageModels[2];
                        _currentPageIndex = 2;
                        break;
                    }
                case InstallWorkflowStep.IISOptions:
                    {
                        _currentViewModel = _pageModels[3];
                        _currentPageIndex = 3;
                        break;
                    }
                case InstallWorkflowStep.Summary:
                    {
                        _currentViewModel = _pageModels[4];
                        _currentPageIndex = 4;
                        break;
                    }
                case InstallWorkflowStep.Progress:
                    {
                        _currentViewModel = _pageModels[5];
                        _currentPageIndex = 5;
                        break;
                    }
                case InstallWorkflowStep.Complete:
                    {
                        _currentViewModel = _pageModels[6];
                        _currentPageIndex = 6;
                        
                        break;
                    }
                default:
                    {
                        _currentViewModel = _pageModels[0];
                        _currentPageIndex = 0;
                        break;
                    }
            }

            // Records where back should go from this page. Math.Max keeps index 0 in range, so the
            // introduction page points at its own step; entering DestinationFolder (index 2)
            // stores Prerequisite.
            _currentViewModel.PreviousStep = _pageModels[Math.Max(_currentPageIndex - 1, 0)].Step;

            // InstallViewModel listens for this and re-raises it for the bound view.
            OnPropertyChanged("CurrentPage");
        }
        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Privates
        private List<BaseWizardViewModel> _pageModels; 
        
        private InstallerConfig _installConfig;

        /// <summary>
        /// Starts at 0 by default; ChangeCurrentPage keeps it in step with _currentViewModel.
        /// </summary>
        private int _currentPageIndex;

        /// <summary>
        /// Set on every page change but read only inside ChangeCurrentPage.
        /// </summary>
        private InstallWorkflowStep _currentStep = InstallWorkflowStep.Introduction;

        private BaseWizardViewModel _currentViewModel;
        #endregion
    }
}
