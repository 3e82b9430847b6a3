/*
 * Holds the state shared by every wizard page view model: button labels, enabled and visibility
 * flags bound by the view, a busy flag, the page's own step and the step that came before it.
 * Subclasses report their step and change the protected setters as the page changes. They override
 * Validate to block Next and Refresh to reload their state, and they use ShowMessage for prompts.
 * Every setter goes through ChangeNotifyProperty, so bound controls pick up each change.
 */
using System.Windows;

using BrareTra.Common.WPF;
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    internal abstract class BaseWizardViewModel : BaseViewModel
    {
        #region Fields

        private string _nextLabel;
        private string _previousLabel;
        private string _exitLabel;

        private bool _canMoveNext;
        private bool _canMovePrevious;
        private bool _canExit;
        private bool _isBusy;
        /// <summary>
        /// All three buttons start visible, and pages hide them through the protected setters.
        /// </summary>
        private bool _showExit = true;
        private bool _showNext = true;
        private bool _showPrevious = true;

        protected InstallerConfig _installConfig;
        private IMessageBoxService _messageBoxService;

        #endregion

        #region Constructors

        /// <summary>
        /// Labels come from the wizard resources. Next starts disabled, so a page must enable it
        /// once its input allows moving on, while Previous and Exit start enabled.
        /// </summary>
        public BaseWizardViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
        {
            this.NextLabel      = Resources.Wizard.NextButton;
            this.PreviousLabel  = Resources.Wizard.PrevButton;
            this.ExitLabel      = Resources.Wizard.ExitButton;

            _installConfig      = installConfig;
            _messageBoxService = messageBoxService;

            this.CanMovePrevious = true;
            this.CanExit = true;
            this.CanMoveNext = false;
        }

        #endregion

        #region Abstract Properties

        public abstract InstallWorkflowStep Step { get; }

        /// <summary>
        /// Unlike Step, this has a public setter, so whatever drives the wizard can record which
        /// step led to this page.
        /// </summary>
        public InstallWorkflowStep PreviousStep { get; set; }

        #endregion

        #region Virtual Methods
        /// <summary>
        /// Overrides need not call the base, since it has no effect.
        /// </summary>
        public virtual void Refresh()
        {
            // nothing here
        }
        #endregion

        #region Properties

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The guard stops NotBusy from being announced again when IsBusy is set to the
                // value it already has.
                if (_isBusy != value)
                {
                    ChangeNotifyProperty(ref _isBusy, value, true, "IsBusy");
                    // NotBusy has no backing field, so its change has to be raised by hand
                    // whenever IsBusy changes. Otherwise, bindings to NotBusy would keep showing
                    // the old value.
                    OnPropertyChanged("NotBusy", false);
                }
            }
        }

        public bool NotBusy
        {
            get { return !this.IsBusy; }
        }

        #region Primary button

        public string NextLabel
        {
            get { return _nextLabel; }
            protected set { ChangeNotifyProperty(ref _nextLabel, value, true, "NextLabel"); }
        }
        
        public bool CanMoveNext
        {
            get { return _canMoveNext; }
            protected set { ChangeNotifyProperty(ref _canMoveNext, value, true, "CanMoveNext"); }
        }

        #endregion

        #region Secondary button

        public string PreviousLabel
        {
            get { return _previousLabel; }
            set { ChangeNotifyProperty(ref _previousLabel, value, true, "PreviousLabel"); }
        }

        public bool CanMovePrevious
        {
            get { return _canMovePrevious; }
            protected set { ChangeNotifyProperty(ref _canMovePrevious, value, true, "CanMovePrevious"); }
        }

        #endregion

        #region Exit button

        public bool CanExit
        {
            get { return _canExit; }
            protected set { ChangeNotifyProperty(ref _canExit, value, true, "CanExit"); }
        }

        public string ExitLabel
        {
            get { return _exitLabel; }
            protected set { ChangeNotifyProperty(ref _exitLabel, value, true, "ExitLabel"); }
        }

        #endregion

        public bool ShowExit
        {
            get { return _showExit; }
            protected set { ChangeNotifyProperty(ref _showExit, value, true, "ShowExit"); }
        }

        public bool ShowNext
        {
            get { return _showNext; }
            protected set { ChangeNotifyProperty(ref _showNext, value, true, "ShowNext"); }
        }

        public bool ShowPrevious
        {
            get { return _showPrevious; }
            protected set { ChangeNotifyProperty(ref _showPrevious, value, true, "ShowPrevious"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validation when user click on "Next" button
        /// Return false when validation failed (i.e, stay on the current page, result in
        /// canceling of MoveNext)
        /// Return true when validation succeeded.
        /// </summary>
        public virtual bool Validate()
        {
            // Pages with nothing to check keep this default, so only CanMoveNext decides whether
            // Next works for them.
            return true;
        }

        /// <summary>
        /// Goes through the injected service instead of showing a message box directly. It returns
        /// the user's choice, so callers can branch on it, for example on Yes versus No.
        /// </summary>
        protected MessageBoxResult ShowMessage(string message, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            return _messageBoxService.ShowMessage(message, buttons);
        }

        #endregion
    }
}
