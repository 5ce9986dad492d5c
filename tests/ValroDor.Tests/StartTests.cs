/*
 * Checks how command-line arguments become runtime settings. `-pipe` alone selects coordinator
 * mode with that pipe name. `-preview` selects preview mode, and its base64 argument, like those
 * of `-customization` and `-branding`, is decoded into bytes. Lines that are invalid throw
 * `RuntimeSettingsException`.
 */
using System;
using Google.Protobuf;
using Meltalia.Tray;
using Meltalia.Tray.Infrastructure.Services;
using NLog;
using Xunit;

namespace ValroDor.Tests
{
    public class StartTests
    {
        [Fact]
        public void CoordinatorLineSetsModeAndPipe()
        {
            var settings = BootstrappingOperations.ParseRuntimeSettings(new[] {"-pipe", "tray_pipe"});

            Assert.Equal(RuntimeModes.Coordinator, settings.Mode);
            Assert.Equal("tray_pipe", settings.PipeName);
        }

        [Fact]
        public void PreviewLineSetsContentsAndLevel()
        {
            var settings = BootstrappingOperations.ParseRuntimeSettings(
                new[] {"-preview", "AQI=", "-customization", "Aw==", "-branding", "BA==", "-loglevel", "Warn"});

            Assert.Equal(RuntimeModes.Preview, settings.Mode);
            // "AQI=" is expected to decode to the bytes 1 and 2.
            Assert.Equal(ByteString.CopyFrom(1, 2), settings.PreviewContent);
            Assert.Equal(ByteString.CopyFrom(3), settings.CustomizationContent.Value);
            Assert.Equal(ByteString.CopyFrom(4), settings.BrandingContent.Value);
            Assert.Equal(LogLevel.Warn, settings.LogLevel.Value);
        }

        [Theory]
        [InlineData("")]
        [InlineData("-pipe tray_pipe -preview AQI=")]
        [InlineData("-pipe")]
        [InlineData("-port 1")]
        [InlineData("-preview not_base64!")]
        [InlineData("-preview AQI= -loglevel Loud")]
        public void BadLineThrowsRuntimeSettingsException(string line)
        {
            // Removing empty entries turns the empty line into an empty argument array rather than
            // one empty argument.
            var args = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            Assert.Throws<RuntimeSettingsException>(() => BootstrappingOperations.ParseRuntimeSettings(args));
        }
    }
}
