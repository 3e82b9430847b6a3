/*
 * Tests how InstallerConfig picks web ports and how it keeps options across a restart, using the
 * machine's real loopback ports and the shared stored options. Listen holds a port busy for one
 * test, and each test frees it in a finally block so a failed assertion cannot leave the port
 * taken for later tests. The last test writes the options from one instance, then reads them from
 * two fresh ones: the first read gets the values back, the second finds nothing left.
 */
using System.Net;
using System.Net.Sockets;

using Xunit;

namespace BrareTra.RALNOTEC.BootstrapUI.Tests
{
    public class InstallerConfigTests
    {
        /// <summary>
        /// Binds on loopback only; port 0 lets the operating system choose any free port.
        /// </summary>
        private static TcpListener Listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            return listener;
        }

        [Fact]
        public void BusyStandardPortsMoveTo6320And6321WithoutAsking()
        {
            // Takes the standard HTTP port, so InstallerConfig finds it busy when it checks.
            TcpListener busy = Listen(80);
            try
            {
                InstallerConfig config = new InstallerConfig();

                // False means no prompt; the config has instead moved both ports to 6320 and 6321
                // itself.
                Assert.False(config.AskForHttpPorts());
                Assert.Equal(6320, config.IISOptions.HttpPort);
                Assert.Equal(6321, config.IISOptions.SSLPort);
            }
            finally
            {
                busy.Stop();
            }
        }

        [Fact]
        public void BusyOtherPortsAreAskedForUnlessTheWebInstallExists()
        {
            TcpListener busy = Listen(0);
            try
            {
                InstallerConfig config = new InstallerConfig();
                // Reads back the port the system assigned and makes it the SSL port, so a
                // non-standard port is the busy one.
                config.IISOptions.SSLPort = (ushort)((IPEndPoint)busy.LocalEndpoint).Port;
                Assert.True(config.AskForHttpPorts());

                // Once a web install exists, the busy port no longer leads to a prompt.
                config.ExistingWebInstall = true;
                Assert.False(config.AskForHttpPorts());
            }
            finally
            {
                busy.Stop();
            }
        }

        [Fact]
        public void StoredOptionsAreRestoredOnceThenDeleted()
        {
            InstallerConfig config = new InstallerConfig { InstallFolder = "/opt/ium", ClientUrl = "https://ium.example/" };
            config.IISOptions.HttpPort = 6320;
            config.IISOptions.SSLPort = 6321;
            config.StoreOptions();

            InstallerConfig restored = new InstallerConfig();
            restored.RestoreOptions();
            Assert.True(restored.RebootResume);
            Assert.Equal("/opt/ium", restored.InstallFolder);
            Assert.Equal(6320, restored.IISOptions.HttpPort);
            Assert.Equal(6321, restored.IISOptions.SSLPort);
            Assert.Equal("https://ium.example/", restored.ClientUrl);

            InstallerConfig again = new InstallerConfig();
            // Empty after the first restore, so RebootResume stays false and InstallFolder keeps
            // its null default.
            again.RestoreOptions();
            Assert.False(again.RebootResume);
            Assert.Null(again.InstallFolder);
        }
    }
}
