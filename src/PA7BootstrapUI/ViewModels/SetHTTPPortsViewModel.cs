/*
 * Binds the HTTP and SSL ports to the IIS options of the shared InstallerConfig and keeps no copy
 * of them; Next is always enabled, and the check sits in Validate instead, which shows a message
 * and returns false while CheckPortsInUse reports ports in use.
 */
using BrareTra.RALNOTEC.BootstrapUI.Infrastructure;

namespace BrareTra.RALNOTEC.BootstrapUI.ViewModels
{
    /// <summary>
    /// The page where the user chooses the web site's HTTP and SSL ports.
    /// </summary>
    internal class SetHTTPPortsViewModel : BaseWizardViewModel
    {
        #region Constructors

        public SetHTTPPortsViewModel(InstallerConfig installConfig, IMessageBoxService messageBoxService)
            : base(installConfig, messageBoxService)
        {
            this.CanMoveNext = true;
        }

        #endregion

        #region Properties

        public override InstallWorkflowStep Step
        {
            get { return InstallWorkflowStep.SetHTTPPorts; }
        }

        /// <summary>
        /// As a ushort the port can only hold 0 to 65535.
        /// </summary>
        public ushort HttpPort
        {
            get { return _installConfig.IISOptions.HttpPort; }
            set
            {
                _installConfig.IISOptions.HttpPort = value;
                // Raised by hand, as the value lives in the config's IIS options, not in a field
                // here.
                OnPropertyChanged("HttpPort", true);
            }
        }

        public ushort SSLPort
        {
            get { return _installConfig.IISOptions.SSLPort; }
            set
            {
                _installConfig.IISOptions.SSLPort = value;
                OnPropertyChanged("SSLPort", true);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refuses ports that are in use, and says so.
        /// </summary>
        public override bool Validate()
        {
            if (_installConfig.IISOptions.CheckPortsInUse())
            {
                // The user is told why before false is returned, since a false result alone gives
                // no reason.
                ShowMessage(Resources.Wizard.ErrorPortsInUse);
                return false;
            }

            return true;
        }

        #endregion
    }
}
