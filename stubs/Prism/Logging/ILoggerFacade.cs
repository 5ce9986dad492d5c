// Stand-in for the logging contract of the composite application library
// (Microsoft.Practices.Composite.Logging), which is not served: only what the tray calls.
namespace Microsoft.Practices.Composite.Logging
{
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }
}
