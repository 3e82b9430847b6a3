using System.Windows;
using System.Windows.Controls;
using BrareTra.Common.WPF;

namespace BrareTra.RALNOTEC.BootstrapUI.Views
{
    /// <summary>
    /// Summary view for an upgrade workflow.
    /// </summary>
    public partial class UpgradeWindow : BaseWindow
    {
        public UpgradeWindow()
        {
            // Loads the paired XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
