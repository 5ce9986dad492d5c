// Stand-in for the tray icon library's window message sink (namespace
// Hardcodet.Wpf.TaskbarNotification.Interop), which is not served: hands on to the served package's
// message window.
using System;
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification.Interop
{
    public enum NotifyIconVersion
    {
        Vista = IconVersion.Vista
    }

    /// <summary>
    /// A hidden window that reports when the taskbar is created again (e.g. after the shell restarts).
    /// </summary>
    public class WindowMessageSink : IDisposable
    {
        private readonly MessageWindow messageWindow;

        public WindowMessageSink(NotifyIconVersion version)
        {
            messageWindow = new MessageWindow { Version = (IconVersion)version };
            messageWindow.TaskbarCreated += (sender, args) => TaskbarCreated?.Invoke();
            messageWindow.Create();
        }

        public event Action TaskbarCreated;

        public void Dispose() => messageWindow.Dispose();
    }
}
