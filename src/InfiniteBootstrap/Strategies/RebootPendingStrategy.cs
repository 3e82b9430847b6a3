/*
 * Handles a pending reboot the same way as a downgrade. With a full display it shows the
 * reboot-pending error and then shuts down the bootstrapper dispatcher, and in any other display
 * mode it shuts down at once.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


using System.Windows;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal class RebootPendingStrategy : BaseStrategy
    {
        #region Public methods

        public override void Run()
        {
            if (this.IsSilent)
            {
                InfiniteBootstrap.BootstrapperDispatcher.InvokeShutdown();
            }
            else
            {
                ShowMessage(Resources.Wizard.ErrorRebootPending, MessageBoxButton.OK);

                InfiniteBootstrap.BootstrapperDispatcher.InvokeShutdown();
            }
        }
        #endregion
    }
}
