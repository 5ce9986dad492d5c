namespace Meltalia.Tray.Infrastructure.Services
{
    /// <summary>
    /// The popup activator for remediation notifications, kept apart from the publication one.
    /// </summary>
    public interface IRemediationPopupActivator : IPopupActivator
    {
    }
}
