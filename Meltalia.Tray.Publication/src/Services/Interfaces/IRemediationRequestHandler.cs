namespace Meltalia.Tray.Publication.Services.Interfaces
{
    /// <summary>
    /// Marks the handler that shows the campaigns a remediation tool asks for; its work starts
    /// when it is created.
    /// </summary>
    public interface IRemediationRequestHandler
    {
    }
}
