namespace Meltalia.Tray.Infrastructure.Services
{
    /// <summary>
    /// The notifier for remediation notifications, kept apart from the publication notifier.
    /// </summary>
    public interface IRemediationNotifier : INotifier
    {
    }
}
