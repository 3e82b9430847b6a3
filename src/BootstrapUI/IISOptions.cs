/*
 * Holds the IIS detection flag and the HTTP and SSL ports, which default to 80 and 443, and checks
 * whether either port already has an active TCP listener on this machine.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace BrareTra.RALNOTEC.BootstrapUI
{
    internal class IISOptions
    {
        public IISOptions()
        {
            IISInstalled = false; //reset in detection event
            HttpPort = 80;
            SSLPort = 443;
        }

        public bool IISInstalled { get; set; }

        public ushort HttpPort { get; set; }

        public ushort SSLPort { get; set; }

        public bool UsingNonStandardPorts
        {
            get
            {
                return this.HttpPort != 80 || this.SSLPort != 443;
            }
        }

        public IISOptions Copy()
        {
            // All state is a bool and two ushorts, so the shallow clone shares nothing with the
            // original.
            return this.MemberwiseClone() as IISOptions;
        }

        public bool CheckPortsInUse()
        {
            bool result = false;
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Stops at the first listener found on either port.
            foreach (IPEndPoint active in ipGlobalProperties.GetActiveTcpListeners ())
            {
                if (active.Port == this.HttpPort || active.Port == this.SSLPort)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
