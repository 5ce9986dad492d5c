/*
 * Decides whether a URI may be opened. Its scheme prefix must be in a fixed list, or it must be a
 * file URI whose local path is an existing directory.
 */
using System;
using System.IO;
using System.Linq;

namespace Meltalia.Tray.Publication.Services
{
    internal static class UrlOpenerOperations
    {
        private static readonly string[] SupportedSchemes = new[] { "http://", "https://", "mailto:", "im:" };
        private static readonly string FileScheme = "file://";

        public static bool IsSchemeSupported(this Uri url)
        {
            return SupportedSchemes.Contains(url.GetScheme()) || url.IsFileSchemeAndLinkToDirectory();
        }

        private static bool IsFileSchemeAndLinkToDirectory(this Uri url)
        {
            // File URIs that point to a file, not a directory, are rejected. The disk is checked
            // at call time.
            return url.GetScheme() == FileScheme && Directory.Exists(url.LocalPath);
        }

        private static string GetScheme(this Uri url)
        {
            return url.GetLeftPart(UriPartial.Scheme);
        }
    }
}
