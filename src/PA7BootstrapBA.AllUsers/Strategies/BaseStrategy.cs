/*
 * Base for strategies that each handle one setup situation. Initialize stores the bootstrapper and
 * config and creates the message box service, Run does the subclass's work, and Cleanup removes
 * the event wiring. Without a full display, the PlanComplete handler starts Apply and the
 * ApplyComplete handler shuts down the dispatcher, so an unattended run plans, applies and exits
 * with no UI. Initialize must come before every other member, because IsSilent reads the stored
 * bootstrapper and ShowMessage uses the service it creates.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using System;

using System.Windows;
using System.Windows.Threading;

using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.Strategies
{
    internal abstract class BaseStrategy
    {
        #region Constructor

        protected BaseStrategy() { }

        #endregion

        #region Fields

        protected BootstrapperApplication _bootstrap;
        protected InstallerConfig _installConfig;
        private IMessageBoxService _messageBoxService;

        #endregion

        #region Interface and Virtual methods

        public abstract void Run();

        public virtual void Initialize(BootstrapperApplication bootstrap, InstallerConfig installConfig)
        {
            _bootstrap = bootstrap;
            _installConfig = installConfig;
            _messageBoxService = new MessageBoxService();

            // if this is the silent install, we need to subscrbe the plan complete
            // so we can do our work when the engine complete the plan
            if (this.IsSilent)
            {
                bootstrap.PlanComplete += DoSilentPlanComplete;
                bootstrap.ApplyComplete += DoSilentApplyComplete;
            }
        }

        public virtual void Cleanup()
        {
            if (this.IsSilent)
            {
                // IsSilent is evaluated again here, so this removes the handlers Initialize added
                // as long as the display mode has not changed in between.
                _bootstrap.PlanComplete -= DoSilentPlanComplete;
                _bootstrap.ApplyComplete -= DoSilentApplyComplete;
            }
        }

        #endregion

        #region Helper metohds

        protected bool IsSilent
        {
            // Every mode other than Full counts as silent, so passive and no-UI runs both take the
            // unattended path.
            get { return (_bootstrap.Command.Display != Display.Full); }
        }

        protected Dispatcher Dispatcher
        {
            get { return InfiniteBootstrap.BootstrapperDispatcher; }
        }
        #endregion

        #region Privates

        protected MessageBoxResult ShowMessage(string message, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            return _messageBoxService.ShowMessage(message, buttons);
        }

        private void DoSilentPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // IntPtr.Zero passes no parent window handle to Apply.
            _bootstrap.Engine.Apply(IntPtr.Zero);
        }

        private void DoSilentApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            this.Dispatcher.InvokeShutdown();
        }
        #endregion
    }
}
