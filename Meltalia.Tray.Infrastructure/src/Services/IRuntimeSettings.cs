/*
 * Startup settings: pipe name, run mode and protobuf ByteString payloads. Preview content is
 * always present, while customization, branding and log level are Options and may be empty.
 */
namespace Meltalia.Tray.Infrastructure.Services
{
    using Google.Protobuf;
    using NLog;
    using Utils.Options;

    public interface IRuntimeSettings
    {
        string PipeName { get; }
        RuntimeModes Mode { get; }
        ByteString   PreviewContent { get; }
        Option<ByteString> CustomizationContent { get; }
        Option<ByteString>   BrandingContent { get; }
        Option<LogLevel> LogLevel { get; }
    }

    public enum RuntimeModes
    {
        Coordinator,
        Preview
    }
}
