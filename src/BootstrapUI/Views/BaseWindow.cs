using System.ComponentModel;
using System.Windows;

namespace BrareTra.Common.WPF
{
    /// <summary>
    /// A window that closes only when its view model lets it.
    /// </summary>
    public class BaseWindow : Window
    {
        #region Overrides

        /// <summary>
        /// Cancels the closing while the DataContext's <see cref="BaseViewModel.HandleWindowClosing"/> answers false.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            BaseViewModel viewModel = this.DataContext as BaseViewModel;
            // A DataContext that is not a BaseViewModel never blocks closing.
            if (viewModel != null && !viewModel.HandleWindowClosing())
            {
                e.Cancel = true;
            }

            // Runs after Cancel is set, so handlers of the Closing event see the view model's
            // answer and can still change it.
            base.OnClosing(e);
        }

        #endregion
    }
}
