/*
 * Drives the notification-area icon through a TaskbarIcon: it shows an animated antenna while a
 * publication is pending and a static one otherwise, opens and closes the tray popup on the
 * dispatcher, and shows custom balloons with optional timeouts. The view layer assigns
 * TaskbarIcon, and its setter wires popup events into the base class signals and puts the icon in
 * its disabled look. State changes from the base class dereference TaskbarIcon, so they rely on
 * that assignment having happened. A window message sink watches for the taskbar being recreated
 * so the icon can be re-added. Dispose releases the animation, the pending balloon timer and the
 * sink.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Hardcodet.Wpf.TaskbarNotification;
using Hardcodet.Wpf.TaskbarNotification.Interop;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Customization;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Infrastructure.Services;
using Meltalia.Tray.Notification.ViewModels;
using Meltalia.Tray.Notification.Views;
using Meltalia.Tray.Properties;
using Meltalia.Tray.Services.Interfaces;
using Meltalia.Tray.Utils.Animation;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Schedulers.Markers;
using Meltalia.Tray.Views;
using NLog;
using ITranslatableResources = Meltalia.Tray.Domain.Services.Interfaces.ITranslatableResources;
using Visibility = System.Windows.Visibility;

namespace Meltalia.Tray.Services
{
    [RegisterAs(new[] {typeof (ITrayPopupController), typeof (IDisposable), typeof (TrayPopupController)}, IsSingleton = true)]
    class TrayPopupController : TrayController, ITrayPopupController, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        // Holds the running frame animation. Assigning a new value disposes the previous one, so
        // only one animation drives the icon at a time.
        private readonly SerialDisposable iconAnimation = new SerialDisposable();
        // Chooses between the two icon sets and is read once per instance.
        private readonly bool isWindows10 = Meltalia.Tray.WinUtils.Win32.Os.OsDetectionUtils.IsWindows10();
        private readonly ICustomizationProvider customizationProvider;
        private readonly IDispatcherScheduler dispatcher;
        private readonly IPublicationsFeed publicationsFeed;
        private readonly IThreadPoolScheduler threadPoolScheduler;
        private readonly ITranslatableResources translatableResources;
        private readonly WindowMessageSink windowMessageSink;
        private TaskbarIcon taskbarIcon;

        public TrayPopupController(IThreadPoolScheduler threadPoolScheduler, IDispatcherScheduler dispatcher,
            ITranslatableResourcesProvider translatableResourcesProvider, ICustomizationProvider customizationProvider,
            IBrandingProvider brandingProvider, IPublicationsFeed publicationsFeed)
            : base(dispatcher, brandingProvider, publicationsFeed)
        {
            this.threadPoolScheduler = threadPoolScheduler;
            this.dispatcher = dispatcher;
            this.customizationProvider = customizationProvider;
            this.publicationsFeed = publicationsFeed;
            // Opening the popup hides any balloon still on screen.
            TrayPopupOpened.Subscribe(_ => taskbarIcon.CloseBalloon());

            // Listens for the taskbar-created broadcast that the shell sends when it rebuilds the
            // taskbar.
            windowMessageSink = new WindowMessageSink(NotifyIconVersion.Vista);
            windowMessageSink.TaskbarCreated += OnTaskbarCreated;

            translatableResources = translatableResourcesProvider.GetDefaultTranslatableResources();
        }

        internal TaskbarIcon TaskbarIcon
        {
            private get { return taskbarIcon; }
            // Forwards the icon's popup-open event and the popup's Closed event into the base
            // class subjects, binds the popup to the shared view model, copies its current open
            // state and starts the icon in the disabled look. Handlers are added again on each
            // assignment.
            set
            {
                taskbarIcon = value;
                taskbarIcon.TrayLeftMouseUp += (_, __) => log.Debug("taskbarIcon clicked");
                taskbarIcon.TrayPopupOpen += (sender, args) => OnNextTrayPopupOpened();

                Popup.DataContext = TrayPopupViewModel;
                Popup.Closed += (sender, args) => OnNextTrayPopupClosed();
                IsPopupOpen = Popup.IsOpen;
                SetToDisabled();
            }
        }

        private TrayPopup Popup
        {
            get { return taskbarIcon.TrayPopup as TrayPopup; }
        }

        public override bool IsBalloonOpen
        {
            // Null-conditionals make this false before TaskbarIcon is assigned and whenever no
            // custom balloon exists.
            get { return taskbarIcon?.CustomBalloon?.IsOpen ?? false; }
        }

        public override void ShowPopup()
        {
            // Runs on the dispatcher so callers on any thread can open the popup.
            Observable.Start(() => taskbarIcon.ShowTrayPopup(), dispatcher).Subscribe();
        }

        public override void ClosePopup()
        {
            Observable.Start(() => Popup.IsOpen = false, dispatcher).Subscribe();
        }

        private void OnTaskbarCreated()
        {
            log.Info("Taskbar created");
            // The sink exists from construction, so the broadcast can arrive before the view
            // assigns TaskbarIcon, in which case there is nothing to re-add.
            if (TaskbarIcon != null)
            {
                // toggling the tray icon's visibility will recreate it
                var oldValue = TaskbarIcon.Visibility;
                TaskbarIcon.Visibility = oldValue == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                TaskbarIcon.Visibility = oldValue;
            }
        }

        public override void ShowBalloon(string automationId, string header, string message, string action1Text, string action2Text,
            Action onBalloonActivated, Action onAction1, Action onAction2, Action onClose, int duration, Icon notificationIcon = null)
        {
            var balloon = new BalloonView
            {
                DataContext = new BalloonViewModel(automationId, header, message, action1Text, action2Text,
                    () => CloseBallonAndPerformAction(onBalloonActivated), () => CloseBallonAndPerformAction(onAction1),
                    () => CloseBallonAndPerformAction(onAction2), () => CloseBallonAndPerformAction(onClose),
                    customizationProvider.Customization, notificationIcon)
            };

            // duration is in seconds. For 5, the balloon closes after 5000 ms and a 5 s timer
            // reports the notification as displayed to the feed. Zero or a negative value shows
            // the balloon with no timeout and makes no displayed report.
            if (duration > 0)
            {
                taskbarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide, duration*1000);
                notificationTimeoutObservable =
                    Observable.Timer(TimeSpan.FromSeconds(duration))
                        .Subscribe(_ => publicationsFeed.OnNextNotificationDisplayed());
            }
            else
            {
                taskbarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide, null);
            }
        }

        // These spans are paired by position with the four icons in each set: three frames of 200
        // ms each, then 1 s on the final antenna image.
        private static readonly TimeSpan[] FrameSpans =
            Enumerable.Repeat(TimeSpan.FromMilliseconds(200), 3).Concat(new[] {TimeSpan.FromSeconds(1)}).ToArray();

        private static readonly Icon[] AntennaEnabledIcons
            = new[]
            {
                CreateSmallIcon(Resources.antenna_frame1),
                CreateSmallIcon(Resources.antenna_frame2),
                CreateSmallIcon(Resources.antenna_frame3),
                CreateSmallIcon(Resources.antenna)
            };

        private static readonly Icon[] AntennaEnabledIconsWin10
            = new[]
            {
                CreateSmallIcon(Resources.antenna_win10_frame1),
                CreateSmallIcon(Resources.antenna_win10_frame2),
                CreateSmallIcon(Resources.antenna_win10_frame3),
                CreateSmallIcon(Resources.antenna_win10)
            };

        private static readonly Icon AntennaDisabledIcon = new Icon(Resources.antenna_disabled, SystemInformation.SmallIconSize);
        private static readonly Icon AntennaDisabledIconWin10 = new Icon(Resources.antenna_disabled_win10, SystemInformation.SmallIconSize);
        // Starts as an empty disposable so that closing a balloon or disposing the controller
        // works before any timed balloon has been shown.
        private IDisposable notificationTimeoutObservable = Disposable.Empty;

        // Every balloon button and the balloon's close route come through here. Disposing the
        // timer means a balloon the user acted on before its timeout is not reported as displayed
        // by the timer.
        private void CloseBallonAndPerformAction(Action action)
        {
            taskbarIcon.CloseBalloon();
            notificationTimeoutObservable.Dispose();
            action();
        }

        protected override void SetToEnabled()
        {
            TaskbarIcon.Visibility = Visibility.Visible;
            // Zip turns the chosen icon set and the spans into four frames. The animator emits
            // frames on the thread pool scheduler, and each frame is written straight to the icon.
            iconAnimation.Disposable =
                FrameAnimatorOperations.CreateFramesAnimator(
                    Enumerable.Zip(isWindows10 ? AntennaEnabledIconsWin10 : AntennaEnabledIcons, FrameSpans,
                        (icon, duration) => new Frame<Icon>(icon, duration)).ToArray(), threadPoolScheduler)
                    .Subscribe(icon =>
                    {
                        TaskbarIcon.Icon = icon;
                    });
            TaskbarIcon.ToolTipText = translatableResources.PendingMessages;
        }

        protected override void SetToDisabled()
        {
            TaskbarIcon.Visibility = Visibility.Visible;
            // Replacing the animation with an empty disposable stops the frame subscription before
            // the static icon is set.
            iconAnimation.Disposable = Disposable.Empty;
            TaskbarIcon.Icon = isWindows10 ? AntennaDisabledIconWin10 : AntennaDisabledIcon;
            TaskbarIcon.ToolTipText = translatableResources.NoNewMessages;
        }

        // Rescales a resource icon to the system small-icon size used in the notification area.
        private static Icon CreateSmallIcon(Icon original)
        {
            return new Icon(original, SystemInformation.SmallIconSize);
        }

        public void Dispose()
        {
            iconAnimation.Dispose();
            notificationTimeoutObservable.Dispose();
            windowMessageSink.Dispose();
        }
    }
}
