// Stand-in for the tray icon library (namespace Hardcodet.Wpf.TaskbarNotification), which is not
// served: hands on to the served tray icon package and adds what the tray calls that it lacks.
using System;
using System.Drawing;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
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
                        ForceCreate(false);
                    }

                    base.Icon = copy;
                }));
            }
        }
    }
}
