using System;
using System.Linq;
using Microsoft.Win32;

namespace BrareTra.RALNOTEC.BootstrapUI
{
    /// <summary>
    /// A in memory store for installer options picked from UI
    /// </summary>
    internal class InstallerConfig
    {
        const string INSTALL_OPT_KEY = @"Software\BrareTra Infinite\install"; //engine lowercase reg key values

        public InstallerConfig()
        {
            IISOptions = new IISOptions();
        }

        public InstallerConfig Copy()
        {
            InstallerConfig result = this.MemberwiseClone() as InstallerConfig;
            result.IISOptions = this.IISOptions.Copy();
            if (PreviousConfig != null)
            {
                result.PreviousConfig = PreviousConfig.Copy();
            }
            return result;
        }

        /// <summary>
        /// restore what the user was asked to select before reboot
        /// </summary>
        public void RestoreOptions()
        {
            bool restore = false;

            using (RegistryKey hk = Registry.CurrentUser.OpenSubKey(InstallerConfig.INSTALL_OPT_KEY))
            {
                if (hk != null)
                {
                    restore = true;
                    this.RebootResume = true;
                    this.InstallFolder = (string)hk.GetValue("InstallFolder", "");
                    this.IISOptions.HttpPort = Convert.ToUInt16(hk.GetValue("IISHttpPort", 80));
                    this.IISOptions.SSLPort = Convert.ToUInt16(hk.GetValue("IISSslPort", 443));
                    this.ClientUrl = (string)hk.GetValue("ClientUrl", "");

                }
            }

            if (restore)
            {
                this.DeleteOptions();
            }
        }

        /// <summary>
        /// Store what the user was asked to provide in registry, to be restored after reboot
        /// </summary>
        public void StoreOptions()
        {
            using (RegistryKey hk = Registry.CurrentUser.CreateSubKey(InstallerConfig.INSTALL_OPT_KEY))
            {
                hk.SetValue("InstallFolder", this.InstallFolder);
                hk.SetValue("IISHttpPort", this.IISOptions.HttpPort);
                hk.SetValue("IISSslPort", this.IISOptions.SSLPort);
                hk.SetValue("ClientUrl", this.ClientUrl);
            }
        }


        /// <summary>
        /// delete stored user options
        /// </summary>
        public void DeleteOptions()
        {
            try
            {
                Registry.CurrentUser.DeleteSubKey(InstallerConfig.INSTALL_OPT_KEY);
            }
            catch { }
        }

        public InstallerConfig PreviousConfig { get; set; }

        public bool RebootResume { get; set; }

        /// <summary>
        /// Gets or sets the install folder.
        /// </summary>
        /// <value>
        /// The folder.
        /// </value>
        public string InstallFolder { get; set; }

        public bool ExistingInstallFolder { get; set; }

        public bool ExistingWebInstall { get; set; }

        public IISOptions IISOptions { get; private set; }

        public string ClientUrl { get; set; }

        public string DefaultProductFolder
        {
            get
            {
                return "BrareTra IUM Sharp\\";
            }
        }

        public Version PAWVersion { get; set; }

        public Version PAEInstallVersion { get; set; }

        public bool AskForHttpPorts()
        {
            bool result = false;
            if (!ExistingWebInstall)
            {
                result = IISOptions.CheckPortsInUse();
                /*
                 * prompt IF using standard shared ports
                 */
                if (result && !this.IISOptions.UsingNonStandardPorts)
                {
                    this.IISOptions.HttpPort = 6320;
                    this.IISOptions.SSLPort = 6321;
                    result = IISOptions.CheckPortsInUse();
                }
            }
            else
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Ask For install folder
        /// </summary>
        /// <returns></returns>
        public bool AskForInstallFolder()
        {
            return true;
        }

        /// <summary>
        /// Ask for client url
        /// </summary>
        /// <returns></returns>
        public bool AskForClientUrl()
        {
            return true;
        }
    }
}
