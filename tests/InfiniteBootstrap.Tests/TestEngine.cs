/*
 * Stands in for the Burn engine so the bootstrapper application can run without an installer host.
 * Tests build InfiniteBootstrap through CreateBootstrapper with one engine, act on view models or
 * callbacks, and then read the engine's public collections to see which variables were set, which
 * actions were planned, and how many applies were requested. Variable getters follow the engine's
 * HRESULT conventions, including the sized-buffer protocol for strings, so the application's real
 * marshalling code is exercised. Engine calls the tests do not expect either throw
 * NotSupportedException or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using Xunit;

// the tests share the registry key of the stored options and the machine's ports
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrareTra.RALNOTEC.BootstrapUI.Tests
{
    /// <summary>
    /// Burn's engine as the tests play it: variables kept in memory; Plan, Apply and Log recorded.
    /// </summary>
    internal class TestEngine : IBootstrapperEngine
    {
        /// <summary>
        /// Returned when a variable is missing; unchecked is needed because the HRESULT values
        /// exceed int.MaxValue as literals.
        /// </summary>
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        /// <summary>
        /// Returned when the caller's string buffer is null or too short.
        /// </summary>
        private const int E_MOREDATA = unchecked((int)0x800700EA);

        /// <summary>
        /// Numeric and version setters store a long and the string setter stores a string, which is
        /// why tests compare ports against long literals such as 6320L.
        /// </summary>
        public readonly Dictionary<string, object> Variables = new Dictionary<string, object>();

        /// <summary>
        /// Each Plan call is appended in order, so a test can assert that exactly one action was
        /// planned.
        /// </summary>
        public readonly List<LaunchAction> Plans = new List<LaunchAction>();

        public readonly List<string> Logs = new List<string>();

        public int Applies { get; private set; }

        /// <summary>
        /// Creates the bootstrapper application as Burn does: through the factory, which the App.config points at our assembly.
        /// </summary>
        public static InfiniteBootstrap CreateBootstrapper(TestEngine engine)
        {
            // A default Command with no action or display set.
            Command command = new Command();
            // The cast fails with InvalidCastException if the factory creates any other
            // application type.
            return (InfiniteBootstrap)new BootstrapperApplicationFactory().Create(engine, ref command);
        }

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            object value;
            bool found = this.Variables.TryGetValue(wzVariable, out value);
            // A missing variable yields 0 together with E_NOTFOUND; stored strings of digits also
            // convert.
            pllValue = found ? Convert.ToInt64(value) : 0;
            return found ? 0 : E_NOTFOUND;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            object value;
            if (!this.Variables.TryGetValue(wzVariable, out value))
            {
                return E_NOTFOUND;
            }

            // The terminator counts toward the required size: "ab" needs 3 characters.
            string text = value.ToString() + "\0";
            // First call of the two-call protocol. For "ab" with pcchValue 2, this returns
            // E_MOREDATA and sets pcchValue to 3 so the caller can allocate and call again.
            if (wzValue == IntPtr.Zero || pcchValue < text.Length)
            {
                pcchValue = text.Length;
                return E_MOREDATA;
            }

            Marshal.Copy(text.ToCharArray(), 0, wzValue, text.Length);
            // On success the count excludes the terminator: 2 for "ab".
            pcchValue = text.Length - 1;
            return 0;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            // Versions are kept as longs, just like numbers, so the numeric lookup serves both.
            return this.GetVariableNumeric(wzVariable, out pqwValue);
        }

        public void SetVariableNumeric(string wzVariable, long llValue)
        {
            this.Variables[wzVariable] = llValue;
        }

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            this.Variables[wzVariable] = Marshal.PtrToStringUni(wzValue);
        }

        public void SetVariableVersion(string wzVariable, long qwValue)
        {
            this.Variables[wzVariable] = qwValue;
        }

        public void Log(LogLevel level, string wzMessage)
        {
            // The level is dropped; only the text is kept.
            this.Logs.Add(wzMessage);
        }

        public void Plan(LaunchAction action)
        {
            this.Plans.Add(action);
        }

        public void Apply(IntPtr hwndParent)
        {
            // Only counts the call; the window handle is ignored.
            this.Applies++;
        }

        #region Not played

        /// <summary>
        /// Reports no packages.
        /// </summary>
        public void GetPackageCount(out int pcPackages) { pcPackages = 0; }

        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }

        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }

        public void EvaluateCondition(string wzCondition, out bool pf) { throw new NotSupportedException(); }

        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotSupportedException(); }

        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotSupportedException(); }

        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { }

        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { }

        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { }

        public void CloseSplashScreen() { }

        public void Detect(IntPtr hwndParent) { }

        /// <summary>
        /// Reports success without elevating.
        /// </summary>
        public int Elevate(IntPtr hwndParent) { return 0; }

        public void Quit(int dwExitCode) { }

        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { }

        #endregion
    }
}
