using BrareTra.Common.WPF;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.RALNOTEC.BootstrapUI.Views
{
    /// <summary>
    /// Summary view for an uninstall workflow.
    /// </summary>
    public partial class UninstallWindow : BaseWindow
    {
        public UninstallWindow()
        {
            // Loads the paired XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
