/*
 * Handles WPF application startup and shutdown. OnStartup turns off the Windows fault error box,
 * passes the command-line arguments to BootstrappingOperations and keeps the IDisposable it
 * returns, which OnExit later disposes. If the runtime settings are wrong, the error is logged as
 * fatal and the app ends with exit code 1. Assembly resolution is hooked once for the type, and
 * unhandled exceptions are logged once per instance.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using NLog;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray
{
    public partial class App
    {
        private readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Null until bootstrapping succeeds and stays null if startup failed, which is why OnExit
        /// uses a null-conditional Dispose.
        /// </summary>
        private IDisposable resources;

        /// <summary>
        /// The flag values match the Win32 SetErrorMode constants, so they can be combined with a
        /// bitwise OR.
        /// </summary>
        [Flags]
        public enum ErrorModes : uint
        {
            // ReSharper disable InconsistentNaming
            SYSTEM_DEFAULT = 0x0,
            SEM_FAILCRITICALERRORS = 0x0001,
            SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
            SEM_NOGPFAULTERRORBOX = 0x0002,
            SEM_NOOPENFILEERRORBOX = 0x8000
            // ReSharper restore InconsistentNaming
        }

        [DllImport("kernel32.dll")]
        private static extern ErrorModes SetErrorMode(ErrorModes uMode);

        static App()
        {
            // Attached in the static constructor, so the resolver is in place before the first App
            // instance is constructed.
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
        }

        public App()
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            this.resources?.Dispose();
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = (Exception)e.ExceptionObject;
            this.log.Error(exception, "Unexpected exception");
        }

        private void DisableCrashReportingDialog()
        {
            // SetErrorMode replaces the whole mode and returns the old one, so the first call
            // captures the earlier flags and the second puts them back with the fault-box flag
            // added.
            var previousErrorMode = SetErrorMode(ErrorModes.SEM_NOGPFAULTERRORBOX);
            SetErrorMode(previousErrorMode | ErrorModes.SEM_NOGPFAULTERRORBOX);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            this.log.Debug("App starting up...");
            base.OnStartup(e);
            this.DisableCrashReportingDialog();

            try
            {
                this.resources = BootstrappingOperations.BootstrapApplication(e.Args);
            }
            catch (RuntimeSettingsException exception)
            {
                this.log.Fatal("Failed to run due to incorrect runtime settings: {message}", exception.Message);
                Current.Shutdown(1);
            }
        }

        private static Assembly OnResolveAssembly(object sender, ResolveEventArgs args) =>
            AssemblyUtils.ResolveAssembly(args);
    }
}
