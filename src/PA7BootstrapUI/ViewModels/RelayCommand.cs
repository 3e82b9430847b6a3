using System;
using System.Windows.Input;

namespace BrareTra.Common.WPF
{
    /// <summary>
    /// A command that a view binds to, running an action of its view model.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        private readonly Action _execute;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="execute">The action that the command runs.</param>
        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        #endregion

        #region ICommand

        /// <summary>
        /// Never raised: the command can always run.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The command can always run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute();
        }

        #endregion
    }
}
