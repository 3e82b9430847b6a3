/*
 * Shows the prerequisite instructions resource, filled with the configured PAWVersion formatted as
 * "v{major}.{minor}.{build}" so the revision is dropped. After the OK button it shuts down the
 * bootstrapper dispatcher without planning any action.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using System;
using System.Windows;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal class PrerequisiteStrategy : BaseStrategy
    {
        #region Methods
        public override void Run()
        {
            Version pawVersion = _installConfig.PAWVersion;
            string paVersion = String.Format("v{0}.{1}.{2}", pawVersion.Major, pawVersion.Minor, pawVersion.Build);

            string message = String.Format(Resources.Prerequisite.Instructions, paVersion);

            ShowMessage(message, MessageBoxButton.OK);
            
            InfiniteBootstrap.BootstrapperDispatcher.InvokeShutdown();
        }
        #endregion
    }
}
