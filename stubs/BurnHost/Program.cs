// Stand-in for Burn, the WiX bundle engine, which only runs on Windows inside a bundle.
// It does the host's part and no more: it reads Burn's switches, creates the bootstrapper application through
// BootstrapperApplicationFactory, calls its startup and answers the engine calls that the project makes.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BrareTra.RALNOTEC.BootstrapUI.BurnHost
{
    /// <summary>
    /// Starts the bootstrapper application as Burn's managed host does, and waits for it to quit.
    /// </summary>
    internal static class Program
    {
        #region Methods

        /// <summary>
        /// Burn's command line: /uninstall, /quiet, /passive and Name=Value variables.
        /// </summary>
        /// <returns>The exit code that the bootstrapper application quits with.</returns>
        private static int Main(string[] args)
        {
            LaunchAction action = LaunchAction.Install;
            Display display = Display.Full;
            HostEngine engine = new HostEngine();

            // the variables that Burn itself always defines
            engine.SetVariable("ProgramFilesFolder", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
            engine.SetVariable("WixBundleInstalled", 0L);
            engine.SetVariable("WixBundleOriginalSource", Assembly.GetEntryAssembly().Location);

            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                if (equals > 0)
                {
                    engine.SetVariable(arg.Substring(0, equals), Program.ParseValue(arg.Substring(equals + 1)));
                }
                else if (string.Equals(arg, "/uninstall", StringComparison.OrdinalIgnoreCase))
                {
                    action = LaunchAction.Uninstall;
                }
                else if (string.Equals(arg, "/quiet", StringComparison.OrdinalIgnoreCase))
                {
                    display = Display.None;
                }
                else if (string.Equals(arg, "/passive", StringComparison.OrdinalIgnoreCase))
                {
                    display = Display.Passive;
                }
            }

            // Command's fields are private, filled by Burn's native side: set them by reflection on a boxed Command
            object boxed = new Command();
            typeof(Command).GetField("action", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boxed, action);
            typeof(Command).GetField("display", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boxed, display);
            Command command = (Command)boxed;

            engine.Application = new BootstrapperApplicationFactory().Create(engine, ref command);
            engine.Application.OnStartup();

            return engine.RunUntilQuit();
        }

        /// <summary>
        /// As Burn keeps a variable given on its command line: a whole number as a number, a dotted version as a version.
        /// </summary>
        private static object ParseValue(string text)
        {
            long number;
            Version version;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            if (Version.TryParse(text, out version))
            {
                return version;
            }
            return text;
        }

        #endregion
    }

    /// <summary>
    /// Burn's engine: keeps the variables, and answers Detect, Plan and Apply on the host's thread as Burn's engine thread does.
    /// </summary>
    internal class HostEngine : IBootstrapperEngine
    {
        #region Fields

        private const int S_OK = 0;
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        private const int E_MOREDATA = unchecked((int)0x800700EA);
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();
        private readonly BlockingCollection<Action> _calls = new BlockingCollection<Action>();
        private int _exitCode;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the bootstrapper application that the engine's answers go to.
        /// </summary>
        public IBootstrapperApplication Application { get; set; }

        #endregion

        #region Host

        /// <summary>
        /// Sets a variable to a string, a long or a <see cref="Version"/>.
        /// </summary>
        public void SetVariable(string name, object value)
        {
            lock (this._variables)
            {
                this._variables[name] = value;
            }
        }

        /// <summary>
        /// Runs the engine's answers on this thread until the bootstrapper application quits.
        /// </summary>
        /// <returns>The exit code given to <see cref="Quit"/>.</returns>
        public int RunUntilQuit()
        {
            foreach (Action call in this._calls.GetConsumingEnumerable())
            {
                call();
            }
            return this._exitCode;
        }

        private bool TryGetVariable(string name, out object value)
        {
            lock (this._variables)
            {
                return this._variables.TryGetValue(name, out value);
            }
        }

        #endregion

        #region Variables

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            object value;
            pllValue = 0;
            if (!this.TryGetVariable(wzVariable, out value))
            {
                return E_NOTFOUND;
            }
            if (!(value is long))
            {
                return E_INVALIDARG;
            }
            pllValue = (long)value;
            return S_OK;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            object value;
            if (!this.TryGetVariable(wzVariable, out value))
            {
                return E_NOTFOUND;
            }

            // numbers and versions read as strings too, as in Burn
            string text = Convert.ToString(value, CultureInfo.InvariantCulture) + "\0";
            if (pcchValue < text.Length)
            {
                pcchValue = text.Length;
                return E_MOREDATA;
            }
            Marshal.Copy(text.ToCharArray(), 0, wzValue, text.Length);
            pcchValue = text.Length - 1;
            return S_OK;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            object value;
            pqwValue = 0;
            if (!this.TryGetVariable(wzVariable, out value))
            {
                return E_NOTFOUND;
            }
            Version version = value as Version;
            if (version == null)
            {
                return E_INVALIDARG;
            }

            // Burn packs a version in 16 bits a part
            pqwValue = ((long)version.Major << 48) | ((long)version.Minor << 32)
                | ((long)Math.Max(version.Build, 0) << 16) | (long)Math.Max(version.Revision, 0);
            return S_OK;
        }

        public void SetVariableNumeric(string wzVariable, long llValue)
        {
            this.SetVariable(wzVariable, llValue);
        }

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            this.SetVariable(wzVariable, Marshal.PtrToStringUni(wzValue));
        }

        #endregion

        #region Engine calls

        public void Detect(IntPtr hwndParent)
        {
            this._calls.Add(() => this.Application.OnDetectComplete(S_OK));
        }

        public void Plan(LaunchAction action)
        {
            this._calls.Add(() =>
                {
                    this.Application.OnPlanBegin(0);
                    this.Application.OnPlanComplete(S_OK);
                });
        }

        public void Apply(IntPtr hwndParent)
        {
            this._calls.Add(() =>
                {
                    this.Application.OnApplyBegin();
                    this.Application.OnProgress(100, 100);
                    this.Application.OnApplyComplete(S_OK, ApplyRestart.None);
                });
        }

        public void Log(LogLevel level, string wzMessage)
        {
            Console.WriteLine("{0}: {1}", level, wzMessage);
        }

        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath)
        {
            Console.WriteLine("Local source of {0}/{1}: {2}", wzPackageOrContainerId, wzPayloadId, wzPath);
        }

        public void CloseSplashScreen()
        {
        }

        public void Quit(int dwExitCode)
        {
            this._exitCode = dwExitCode;
            this._calls.CompleteAdding();
        }

        #endregion

        #region Not called by the project

        public void GetPackageCount(out int pcPackages) { throw new NotSupportedException(); }

        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }

        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }

        public void EvaluateCondition(string wzCondition, out bool pf) { throw new NotSupportedException(); }

        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotSupportedException(); }

        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotSupportedException(); }

        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { throw new NotSupportedException(); }

        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { throw new NotSupportedException(); }

        public void SetVariableVersion(string wzVariable, long qwValue) { throw new NotSupportedException(); }

        public int Elevate(IntPtr hwndParent) { throw new NotSupportedException(); }

        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { throw new NotSupportedException(); }

        #endregion
    }
}
