using BrareTra.Common.WPF;

namespace BrareTra.RALNOTEC.BootstrapUI.Views
{
    /// <summary>
    /// The install wizard: shows the current page of an install workflow.
    /// </summary>
    public partial class InstallWindow : BaseWindow
    {
        /// <summary>
        /// Closing is guarded by BaseWindow through the DataContext's view model.
        /// </summary>
        public InstallWindow()
        {
            InitializeComponent();
        }
    }
}
