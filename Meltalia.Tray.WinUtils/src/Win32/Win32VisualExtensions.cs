namespace Meltalia.Tray.Utils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    public static class Win32VisualExtensions
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings the window hosting the visual to the foreground, so that it gets the input; does
        /// nothing while the visual is not shown.
        /// </summary>
        public static void ActivateVisual(this Visual visual)
        {
            if (visual != null && PresentationSource.FromVisual(visual) is HwndSource source)
            {
                SetForegroundWindow(source.Handle);
            }
        }
    }
}
