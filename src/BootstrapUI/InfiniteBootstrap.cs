/*
 * Hosts the bootstrapper UI on the engine's thread. It subscribes to detection, source-resolution
 * and error events, asks the engine to detect, then pumps a WPF dispatcher until that dispatcher
 * is shut down. Related-bundle events set upgrade and downgrade flags. Detection completion copies
 * engine variables into the shared InstallerConfig and then picks one strategy, which receives the
 * bootstrapper and that config. The strategy is cleaned up after the dispatcher loop returns and
 * before the engine is told to quit.
 */
using System;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Threading;
using BrareTra.Common;
using BrareTra.RALNOTEC.BootstrapUI.Strategies;

[assembly: BootstrapperApplication(typeof(BrareTra.RALNOTEC.BootstrapUI.InfiniteBootstrap))]

namespace BrareTra.RALNOTEC.BootstrapUI
{
    /// <summary>
    /// Infinite Bootstrap Application. Supports all workflows.
    /// </summary>
    public class InfiniteBootstrap : BootstrapperApplication
    {
        /// <summary>
        /// Set by RunStrategy when detection completes and null until then, which is why Run checks
        /// it before calling Cleanup.
        /// </summary>
        private BaseStrategy _strategy;
        /// <summary>
        /// Set by DoDetectRelatedBundle during detection and read by RunStrategy. Both flags can
        /// end up true, and in that case the downgrade strategy wins.
        /// </summary>
        private bool _isDowngrade;
        private bool _isUpgrade;
        /// <summary>
        /// The single config instance handed to the chosen strategy; DoDetectComplete fills it from
        /// engine variables first.
        /// </summary>
        private InstallerConfig _installConfig;

        /// <summary>
        /// Gets the bootstrapper dispatcher.
        /// </summary>
        /// <value>
        /// The bootstrapper dispatcher.
        /// </value>
        public static Dispatcher BootstrapperDispatcher { get; private set; }

        /// <summary>
        /// The main engine thread. The WPF Application is launched from here.
        /// </summary>
        protected override void Run()
        {
            Engine.Log(LogLevel.Verbose, "Launching Infinite Bootstrap UX");
            // Stores this thread's dispatcher in the public static property before Dispatcher.Run
            // starts pumping it.
            BootstrapperDispatcher = Dispatcher.CurrentDispatcher;
            _installConfig = new InstallerConfig();

            // Handlers are attached before Engine.Detect so that related-bundle and completion
            // events raised by detection reach them; without DetectComplete no strategy would ever
            // run.
            this.DetectRelatedBundle += new EventHandler<DetectRelatedBundleEventArgs>(DoDetectRelatedBundle);
            this.DetectComplete += new EventHandler<DetectCompleteEventArgs>(DoDetectComplete);
            this.ResolveSource += new EventHandler<ResolveSourceEventArgs>(DoResolveSource);
            this.Error += new EventHandler<ErrorEventArgs>(DoError);
            //remove pending installer options
            if (this.Command.Resume != ResumeType.Reboot)
            {
                // Skipped when resuming after a reboot, so the stored options stay in the registry
                // for RestoreOptions, which RunStrategy calls on the plain install path.
                this._installConfig.DeleteOptions();
            }
            // The outcome arrives through DoDetectComplete, which fills the config and calls
            // RunStrategy.
            Engine.Detect();

            //enter main thread
            Dispatcher.Run();

            // Dispatcher.Run returns only once the dispatcher is shut down; _strategy is still
            // null if detection never completed.
            if (_strategy != null)
            {
                _strategy.Cleanup();
                _strategy = null;
            }

            // Exit code 0 is passed however the strategy ended.
            Engine.Quit(0);
        }

        private void RunStrategy()
        {
            // Precedence is pending reboot first, then uninstall, then downgrade, upgrade and
            // plain install; e.g. if both an upgrade and a downgrade related bundle were detected,
            // DowngradeStrategy is chosen.
            if (this.Command.Resume != ResumeType.RebootPending) //new install, uninstall or other
            {
                if (this.Command.Action == LaunchAction.Uninstall)
                {
                    this._strategy = new UninstallStrategy();
                }
                else
                {
                    if (this._isDowngrade)
                    {
                        this._strategy = new DowngradeStrategy();
                    }
                    else if (this._isUpgrade)
                    {
                        this._strategy = new UpgradeStrategy();
                    }
                    else
                    {
                        this._strategy = new InstallStrategy();

                        //resuming from reboot, no-one cares what the engine says, we were already behind the engine on being a resume :)
                        if (Command.Resume == ResumeType.Reboot)
                        {
                            // RestoreOptions reads the options saved before the reboot, sets
                            // RebootResume and then deletes the key; this happens only for a plain
                            // install, not for an upgrade or a downgrade.
                            _installConfig.RestoreOptions();
                        }
                    }
                }
            }
            else //pending reboot
            {
                this._strategy = new RebootPendingStrategy();
            }
            //check if uninstall IPP 7
            if (_installConfig.PAWVersion != null && _installConfig.PAWVersion > new Version("1.0") && _installConfig.PAWVersion < new Version("8.0")) //PA IPP 7
            {
                // Replaces whatever was chosen above, including uninstall and reboot-pending,
                // whenever PAWVersion is strictly between 1.0 and 8.0; e.g. 7.2 selects this
                // strategy, while 1.0 and 8.0 do not.
                this._strategy = new PrerequisiteStrategy();
            }
            // Initialize receives this bootstrapper and the filled config before Run is called.
            this._strategy.Initialize(this, _installConfig);
            this._strategy.Run();
        }

        private void DoDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            // Any related operation other than Downgrade counts as an upgrade. Neither flag is
            // ever reset, so several events can set both.
            if (e.Operation == RelatedOperation.Downgrade)
            {
                this._isDowngrade = true;
            }
            else
            {
                this._isUpgrade = true;
            }
        }

        private void DoDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Unsubscribing stops any later detection from changing the flags or starting a second
            // strategy; removal works with new delegate instances because delegates for the same
            // method and target compare equal.
            DetectRelatedBundle -= new EventHandler<DetectRelatedBundleEventArgs>(DoDetectRelatedBundle);
            DetectComplete -= new EventHandler<DetectCompleteEventArgs>(DoDetectComplete);

            // The default folder is the program-files folder plus DefaultProductFolder; the steps
            // below may overwrite it and other fields with values the engine detected from an
            // existing install.
            this._installConfig.InstallFolder = System.IO.Path.Combine(Engine.StringVariables["ProgramFilesFolder"], this._installConfig.DefaultProductFolder);
            //existing install ? - use same folder
            if (Engine.StringVariables.Contains("PAExistingInstallDir"))
            {
                this._installConfig.InstallFolder = Engine.StringVariables["PAExistingInstallDir"];
            }
            //existing client url?
            if (Engine.StringVariables.Contains("PAClientUrl"))
            {
                this._installConfig.ClientUrl = Engine.StringVariables["PAClientUrl"];
            }
            //web ports (shared with another product install?
            if (Engine.NumericVariables.Contains("PAWebHttpPort"))
            {
                // Either port variable marks the web install as existing, which makes
                // AskForHttpPorts return false without probing any port.
                _installConfig.ExistingWebInstall = true;
                _installConfig.IISOptions.HttpPort = (UInt16)Engine.NumericVariables["PAWebHttpPort"];
            }
            if (Engine.NumericVariables.Contains("PAWebSslPort"))
            {
                _installConfig.ExistingWebInstall = true;
                _installConfig.IISOptions.SSLPort = (UInt16)Engine.NumericVariables["PAWebSslPort"];
            }
            //IIS install?
            if (Engine.NumericVariables.Contains("IISInstalled"))
            {
                _installConfig.IISOptions.IISInstalled = Engine.NumericVariables["IISInstalled"] == 1;
            }
            //existing install? - modify
            if (Engine.NumericVariables["WixBundleInstalled"] == 1)
            {
                // The snapshot is taken after the folder, URL, ports and IIS flag are applied, so
                // it holds the detected state. It is taken before PAEInstallVersion and PAWVersion
                // are set, so it lacks those. A non-null PreviousConfig puts InstallWorkflow in
                // Modify mode.
                _installConfig.PreviousConfig = this._installConfig.Copy();
            }

            //test if PAE version is there
            if (Engine.VersionVariables.Contains("PAEVersion"))
            {
                _installConfig.PAEInstallVersion = Engine.VersionVariables["PAEVersion"];
                Engine.Log(LogLevel.Verbose, string.Format("PAE existing install version :{0}", _installConfig.PAEInstallVersion));
            }
            else
            {
                Engine.Log(LogLevel.Verbose, "PAE install version does not exist.");
            }

            //test if PAW version variable is there
            if (Engine.VersionVariables.Contains("PAWVersion"))
            {
                Version pawV = Engine.VersionVariables["PAWVersion"];
                _installConfig.PAWVersion = pawV;
                Engine.Log(LogLevel.Verbose, "look up PAW Version:" + pawV?.ToString());
                
            }
            else
            {
                Engine.Log(LogLevel.Verbose, "PAW version does not exist.");
            }

            // Must come last, because RunStrategy reads PAWVersion and the related-bundle flags
            // set above.
            RunStrategy();
        }

        private void DoResolveSource(object sender, ResolveSourceEventArgs e)
        {
            Engine.Log(LogLevel.Verbose, String.Format("Resolving payload: {0}, package/container id: {1}", e.PayloadId, e.PackageOrContainerId));
            // Only the attached container is redirected to the bundle's original source path, and
            // Retry makes the engine try to acquire it again from there; other payloads keep the
            // engine's default result.
            if (e.PackageOrContainerId == "WixAttachedContainer")
            {
                string newSourcePath = Engine.StringVariables["WixBundleOriginalSource"];
                Engine.Log(LogLevel.Verbose, String.Format("Setting local source for installer to: {0}", newSourcePath));
                Engine.SetLocalSource(e.PackageOrContainerId, e.PayloadId, newSourcePath);
                e.Result = Result.Retry;
            }
        }

        private void DoError(object sender, ErrorEventArgs e)
        {
            // Errors are only logged; e.Result is left as the engine set it.
            string message = string.Format("Bootstrap code:{0}, type:{1}, message:{2}", e.ErrorCode, e.ErrorType, e.ErrorMessage);
            Engine.Log(LogLevel.Verbose, message);
        }
    }
}
