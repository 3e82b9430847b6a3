using System;
using System.Windows;

namespace BrareTra.RALNOTEC.BootstrapUI.Infrastructure
{
    /// <summary>
    /// Shows messages in a WPF message box, owned by a window where one is given.
    /// </summary>
    internal class MessageBoxService : IMessageBoxService
    {
        #region Fields

        private Window _owner;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxService"/> class with no owner window.
        /// </summary>
        public MessageBoxService()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxService"/> class.
        /// </summary>
        /// <param name="owner">The window that owns the message boxes.</param>
        public MessageBoxService(Window owner)
        {
            _owner = owner;
        }

        #endregion

        #region Methods

        public MessageBoxResult ShowMessage(string message, MessageBoxButton buttons)
        {
            if (_owner == null)
            {
                return MessageBox.Show(message, String.Empty, buttons);
            }

            return MessageBox.Show(_owner, message, _owner.Title, buttons);
        }

        #endregion
    }
}
