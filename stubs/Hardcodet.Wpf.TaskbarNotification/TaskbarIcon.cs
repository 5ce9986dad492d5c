// Stand-in for the tray icon library (namespace Hardcodet.Wpf.TaskbarNotification), which is not
// served: hands on to the served tray icon package and adds what the tray calls that it lacks.
using System;
using System.Drawing;
using System.Linq;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        /// <summary>
        /// The package keys the icon by the exe's path; the mode switch the process was started with
        /// keeps a preview's icon apart from the coordinator's of the same user.
        /// </summary>
        public TaskbarIcon()
        {
            var modeSwitch = Environment.GetCommandLineArgs().Skip(1)
                .FirstOrDefault(arg => arg.Equals("-pipe", StringComparison.OrdinalIgnoreCase) || arg.Equals("-preview", StringComparison.OrdinalIgnoreCase));
            Id = H.NotifyIcon.Core.TrayIcon.CreateUniqueGuidForProcessPath(modeSwitch?.ToLowerInvariant());
        }

        /// <summary>
        /// Opens the tray popup at the tray; raises TrayPopupOpen like a click on the icon.
        /// </summary>
        public void ShowTrayPopup()
        {
            ShowTrayPopup(GetPopupTrayPosition());
        }

        /// <summary>
        /// May be set from any thread (the icon animation sets it from the thread pool): the icon is
        /// handed on in the dispatcher, in the order set. The base disposes the icon it replaces,
        /// while the callers reuse theirs, so it gets a copy.
        /// </summary>
        public new Icon Icon
        {
            get { return base.Icon; }
            set
            {
                var copy = (Icon)value?.Clone();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Kept in resources, outside any visual tree, the icon is created by nothing
                    // else; false keeps the process out of efficiency mode.
                    if (!IsCreated)
                    {
                        try
                        {
                            ForceCreate(false);
                        }
                        catch (InvalidOperationException)
                        {
                            // No taskbar yet (the tray may start before the shell): the package
                            // adds the icon when the taskbar is created.
                        }
                    }

                    base.Icon = copy;
                }));
            }
        }
    }
}
