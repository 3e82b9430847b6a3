using System.Windows;

namespace BrareTra.RALNOTEC.BootstrapUI.Infrastructure
{
    /// <summary>
    /// Shows the user a message and returns the answer.
    /// </summary>
    internal interface IMessageBoxService
    {
        /// <summary>
        /// Shows a message with the given buttons.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="buttons">The buttons to answer with.</param>
        /// <returns>The button that the user pressed.</returns>
        MessageBoxResult ShowMessage(string message, MessageBoxButton buttons);
    }
}
