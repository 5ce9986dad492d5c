/*
 * Opens URLs with the system handler after filtering their schemes. OpenUrl logs and drops URLs
 * with unsupported schemes and pushes the rest into a subject. The subject's subscription, set up
 * in the constructor, launches each URL on the dispatcher scheduler.
 */
namespace Meltalia.Tray.Publication.Services
{
    using System;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;

    using Utils.Autofac;

    using Utils.Schedulers.Markers;

    using Interfaces;

    using NLog;

    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    class UrlOpener : IUrlOpener, IDisposable
    {
        static readonly Logger log = LogManager.GetCurrentClassLogger();

        readonly Subject<Uri> urlSubject = new Subject<Uri>();

        public UrlOpener(IDispatcherScheduler dispatcher)
        {
            // ObserveOn moves LaunchUrl onto the dispatcher, whatever thread called OpenUrl.
            urlSubject.ObserveOn(dispatcher).Subscribe(LaunchUrl);
        }

        public void Dispose()
        {
            // After disposal, OpenUrl's OnNext on the subject throws ObjectDisposedException.
            urlSubject.Dispose();
        }

        public void OpenUrl(Uri url)
        {
            if (!url.IsSchemeSupported())
            {
                log.Error("Unsupported URL scheme: {url}", url);
                return;
            }

            urlSubject.OnNext(url);
        }

        void LaunchUrl(Uri url)
        {
            try
            {
                log.Info("Launching URL: {url}", url);
                System.Diagnostics.Process.Start(url.ToString());
            }
            catch (Exception exc)
            {
                log.Error(exc, "Failed to launch URI: {url}", url);
            }
        }
    }
}
