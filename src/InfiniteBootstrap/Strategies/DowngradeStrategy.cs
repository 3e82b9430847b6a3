/*
 * Handles a detected downgrade by shutting down the bootstrapper's UI dispatcher. When the display
 * mode is full, it first shows the downgrade error message, and the shutdown follows once that
 * call returns.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


using System.Windows;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal class DowngradeStrategy : BaseStrategy
    {
        #region Public methods

        public override void Run()
        {
            if (this.IsSilent)
            {
                // do sil silently (in compliant with the command line)
                InfiniteBootstrap.BootstrapperDispatcher.InvokeShutdown();

            }
            else
            {
                ShowMessage(Resources.Wizard.ErrorDowngrade, MessageBoxButton.OK);

                InfiniteBootstrap.BootstrapperDispatcher.InvokeShutdown();

            }
        }
        #endregion
    }
}
