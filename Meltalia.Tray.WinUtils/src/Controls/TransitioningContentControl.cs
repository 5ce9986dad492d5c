namespace System.Windows.Controls
{
    /// <summary>
    /// The content control the tray views host their regions in (see
    /// Meltalia.Tray.WPF.Adapters.TransitioningContentControlRegionAdapter); it shows the new content
    /// at once.
    /// </summary>
    public class TransitioningContentControl : ContentControl
    {
    }
}
