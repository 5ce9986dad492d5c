/*
 * Each property passes its own name to Load, which opens the matching manifest resource stream and
 * builds an Icon from it.
 */
using System.Drawing;

namespace Meltalia.Tray.Properties
{
    /// <summary>
    /// The tray icons, embedded from Resources/*.ico; each read loads a new icon.
    /// </summary>
    internal static class Resources
    {
        internal static Icon antenna => Load(nameof(antenna));
        internal static Icon antenna_frame1 => Load(nameof(antenna_frame1));
        internal static Icon antenna_frame2 => Load(nameof(antenna_frame2));
        internal static Icon antenna_frame3 => Load(nameof(antenna_frame3));
        internal static Icon antenna_win10 => Load(nameof(antenna_win10));
        internal static Icon antenna_win10_frame1 => Load(nameof(antenna_win10_frame1));
        internal static Icon antenna_win10_frame2 => Load(nameof(antenna_win10_frame2));
        internal static Icon antenna_win10_frame3 => Load(nameof(antenna_win10_frame3));
        internal static Icon antenna_disabled => Load(nameof(antenna_disabled));
        internal static Icon antenna_disabled_win10 => Load(nameof(antenna_disabled_win10));

        private static Icon Load(string name)
        {
            // The resource name is the property name with a fixed prefix and the ".ico" suffix;
            // for example, antenna_win10 reads the resource ending in
            // "Resources.antenna_win10.ico". A missing resource gives a null stream, which the
            // Icon constructor rejects with an exception.
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Meltalia.Tray.Resources." + name + ".ico"))
            {
                // The Icon reads the stream while it is being constructed, so closing the stream
                // afterwards leaves the Icon usable.
                return new Icon(stream);
            }
        }
    }
}
