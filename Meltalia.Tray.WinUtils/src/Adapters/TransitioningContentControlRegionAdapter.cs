namespace Meltalia.Tray.WPF.Adapters
{
    using System.Windows.Controls;
    using Microsoft.Practices.Composite.Presentation.Regions;

    /// <summary>
    /// Turns a <see cref="TransitioningContentControl"/> into a region whose single active view is the
    /// content.
    /// </summary>
    public class TransitioningContentControlRegionAdapter : ContentControlRegionAdapter
    {
    }
}
