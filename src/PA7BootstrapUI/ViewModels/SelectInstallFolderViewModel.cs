/*
 * Holds the install folder page: the folder lives in the shared InstallerConfig, and every change
 * to it, typed or browsed, goes through the InstallFolder setter, which raises the change and then
 * re-checks whether Next may be enabled.
 */
using System;

using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The page where the user chooses the install folder.
    /// </summary>
    internal class SelectInstallFolderViewModel : BaseWizardViewModel
    {
        #region Fields

        private CommonSelectFolder _selectFolder;

        #endregion

        #region Constructors

        public SelectInstallFolderViewModel(InstallerConfig installConfig, CommonSelectFolder selectFolder, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            _selectFolder = selectFolder;

            // Browse goes through RelayCommand, which can always run, so the button is never
            // disabled.
            this.BrowseCommand = new RelayCommand(() => this.BrowseExecute());
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.SelectInstallFolder; }
        }

        /// <summary>
        /// Gets or sets the install folder: Next waits for one.
        /// </summary>
        public string InstallFolder
        {
            get { return _installConfig.InstallFolder; }
            set
            {
                _installConfig.InstallFolder = value;
                OnPropertyChanged("InstallFolder", true);
                // Re-evaluates Next after every assignment, so clearing the box disables it at
                // once.
                this.Refresh();
            }
        }

        #endregion

        #region Bindable commands

        public RelayCommand BrowseCommand { get; private set; }

        #endregion

        #region Methods

        public override void Refresh()
        {
            // Next is open only for a folder with some non-blank text; null, "" or "   " keep it
            // closed, and the path itself is not checked.
            this.CanMoveNext = !String.IsNullOrWhiteSpace(_installConfig.InstallFolder);
        }

        public void BrowseExecute()
        {
            string folder = _selectFolder.SelectFolder(this.InstallFolder);
            // A cancelled dialog returns null, leaving the current folder untouched.
            if (folder != null)
            {
                this.InstallFolder = folder;
            }
        }

        #endregion
    }
}
