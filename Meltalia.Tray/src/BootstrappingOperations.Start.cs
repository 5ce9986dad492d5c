/*
 * Turns the command-line arguments into RuntimeSettings, configures logging from them and starts
 * the chosen runtime mode. ParseRuntimeSettings reads switch and value pairs, checks that exactly
 * one of -pipe and -preview is present and decodes the base64 values. Every parse error becomes a
 * RuntimeSettingsException, which BootstrapApplication shows and then rethrows. Coordinator mode
 * also resolves the remediation request handler and disposes it ahead of its bootstrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Autofac;
using Google.Protobuf;
using NLog;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Services;
using Meltalia.Tray.Utils.Extensions;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray
{
    public static partial class BootstrappingOperations
    {
        private const string PipeArgument = "-pipe";
        private const string PreviewArgument = "-preview";
        private const string CustomizationArgument = "-customization";
        private const string BrandingArgument = "-branding";
        private const string LogLevelArgument = "-loglevel";

        /// <summary>
        /// Only these switches are accepted, compared without regard to case, so "-PIPE" is also
        /// valid.
        /// </summary>
        private static readonly string[] Arguments =
            {PipeArgument, PreviewArgument, CustomizationArgument, BrandingArgument, LogLevelArgument};

        /// <summary>
        /// The returned disposable stops the runtime mode first and then the logging.
        /// </summary>
        /// <exception cref="RuntimeSettingsException">The arguments name no runnable mode; the user has
        /// been shown why, since logging is not configured yet.</exception>
        public static IDisposable BootstrapApplication(string[] args)
        {
            RuntimeSettings runtimeSettings;
            try
            {
                runtimeSettings = ParseRuntimeSettings(args);
            }
            catch (RuntimeSettingsException exception)
            {
                ShowError(exception.Message);
                // Rethrowing after showing the error lets the caller still see the failure.
                throw;
            }

            var logging = LoggingConfigurator.Config(runtimeSettings.Mode, runtimeSettings.LogLevel);
            log.Info("Starting with {runtimeSettings}", runtimeSettings);
            // CompositeDisposable disposes its items in the order given, so the runtime mode's
            // shutdown can still write to the log.
            return new CompositeDisposable(BootstrapRuntimeMode(runtimeSettings), logging);
        }

        /// <summary>
        /// Accepts "-pipe NAME" (coordinator) or "-preview B64" with optional "-customization B64",
        /// "-branding B64" and "-loglevel LEVEL" (preview), each switch followed by its value.
        /// </summary>
        internal static RuntimeSettings ParseRuntimeSettings(string[] args)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Arguments are read in pairs, with a switch at each even index and its value right
            // after it. For example, "-pipe trayPipe -loglevel Debug" gives a pipe name and a log
            // level, which selects coordinator mode.
            for (var i = 0; i < args.Length; i += 2)
            {
                if (!Arguments.Contains(args[i], StringComparer.OrdinalIgnoreCase))
                    throw new RuntimeSettingsException($"Unknown argument '{args[i]}'");
                // A trailing switch with no value, or a blank value, is rejected, so a stored
                // value is never null or blank.
                if (i + 1 == args.Length || string.IsNullOrWhiteSpace(args[i + 1]))
                    throw new RuntimeSettingsException($"Missing value for '{args[i]}'");
                // A repeated switch, in any case, overwrites the earlier value, because the
                // dictionary ignores case.
                values[args[i]] = args[i + 1];
            }

            var isCoordinator = values.ContainsKey(PipeArgument);
            // Having both or neither of -pipe and -preview is an error, so empty arguments fail
            // here.
            if (isCoordinator == values.ContainsKey(PreviewArgument))
                throw new RuntimeSettingsException($"Expected either {PipeArgument} NAME or {PreviewArgument} BASE64");

            // The pipe and preview values are unwrapped with ValueOrNull, while customization,
            // branding and log level stay Option values. Any of these switches is accepted with
            // either mode.
            return new RuntimeSettings
            {
                Mode = isCoordinator ? RuntimeModes.Coordinator : RuntimeModes.Preview,
                PipeName = values.GetOptionalValue(PipeArgument).ValueOrNull(),
                PreviewContent = values.GetOptionalValue(PreviewArgument).Select(v => FromBase64(PreviewArgument, v)).ValueOrNull(),
                CustomizationContent = values.GetOptionalValue(CustomizationArgument).Select(v => FromBase64(CustomizationArgument, v)),
                BrandingContent = values.GetOptionalValue(BrandingArgument).Select(v => FromBase64(BrandingArgument, v)),
                LogLevel = values.GetOptionalValue(LogLevelArgument).Select(ParseLogLevel)
            };
        }

        /// <summary>
        /// Turns invalid base64 into a RuntimeSettingsException that names the switch, so it
        /// reaches the user like the other argument errors.
        /// </summary>
        private static ByteString FromBase64(string argument, string value)
        {
            try
            {
                return ByteString.FromBase64(value);
            }
            catch (FormatException)
            {
                throw new RuntimeSettingsException($"The value of '{argument}' is not base64");
            }
        }

        /// <summary>
        /// An unknown level name makes LogLevel.FromString throw ArgumentException, which becomes a
        /// RuntimeSettingsException.
        /// </summary>
        private static LogLevel ParseLogLevel(string value)
        {
            try
            {
                return LogLevel.FromString(value);
            }
            catch (ArgumentException)
            {
                throw new RuntimeSettingsException($"Unknown log level '{value}'");
            }
        }

        /// <summary>
        /// Preview mode needs nothing beyond the running bootstrapper.
        /// </summary>
        private static IDisposable BootstrapPreviewMode(IRuntimeSettings runtimeSettings) =>
            CreateAndRunBootstrapper(runtimeSettings);

        /// <summary>
        /// Nothing else resolves the remediation request handler; it serves show requests from
        /// its construction on.
        /// </summary>
        private static IDisposable BootstrapCoordinatorMode(IRuntimeSettings runtimeSettings)
        {
            var bootstrapper = CreateAndRunBootstrapper(runtimeSettings);
            // The cast requires the resolved handler to be IDisposable. The handler is disposed
            // before the bootstrapper, whose container created it.
            var remediationRequestHandler = (IDisposable)bootstrapper.Container.Resolve<IRemediationRequestHandler>();
            return new CompositeDisposable(remediationRequestHandler, bootstrapper);
        }
    }
}
