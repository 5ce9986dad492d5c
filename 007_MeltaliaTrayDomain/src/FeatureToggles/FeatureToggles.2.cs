namespace Meltalia.Tray.Domain.FeatureToggles
{
    public enum AccessibilityFeature
    {
        Enabled,
        Disabled
    }

    /// <summary>
    /// Feature switches read by the tray agent.
    /// </summary>
    public interface IFeatureToggles
    {
        AccessibilityFeature Accessibility { get; }
    }
}
