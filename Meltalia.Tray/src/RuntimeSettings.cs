/*
 * Holds the parsed runtime mode and its parameters, and formats them for logging, showing only the
 * fields that matter for the current mode.
 */
using Google.Protobuf;
using NLog;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray
{
    internal class RuntimeSettings : IRuntimeSettings
    {
        private const string UnsupportedMode = "unsupported";

        public string ParameterToString
        {
            get
            {
                // Example: Coordinator mode with PipeName "p" gives "{ PipeName = p }", and
                // ToString then gives "Coordinator mode, { PipeName = p }". Preview mode lists the
                // log level and the three contents; the doubled braces in its interpolated strings
                // produce literal braces. Any other mode prints the unsupported marker.
                switch (this.Mode)
                {
                    case RuntimeModes.Coordinator:
                        return "{ " +
                               $"{nameof(this.PipeName)} = {this.PipeName}" +
                               " }";
                    case RuntimeModes.Preview:
                        return $"{{ {nameof(this.LogLevel)} = {this.LogLevel}, " +
                               $"{nameof(this.PreviewContent)} = {this.PreviewContent}, " +
                               $"{nameof(this.CustomizationContent)} = {this.CustomizationContent}, " +
                               $"{nameof(this.BrandingContent)} = {this.BrandingContent} }}";
                    default:
                        return UnsupportedMode;
                }
            }
        }

        public string PipeName { get; set; }

        public RuntimeModes Mode { get; set; }
        
        public ByteString PreviewContent { get; set; }

        public Option<ByteString> CustomizationContent { get; set; }

        public Option<ByteString> BrandingContent { get; set; }

        public Option<LogLevel> LogLevel { get; set; }

        public override string ToString() => $"{this.Mode} mode, {this.ParameterToString}";
    }
}
