namespace Meltalia.Tray.Utils.Schedulers
{
    using global::Autofac;
    using Markers;
    using System.Reactive.Concurrency;

    /// <summary>
    /// Registers the thread pool scheduler. The dispatcher scheduler needs the WPF application and is registered
    /// by the program.
    /// </summary>
    public class ReactiveSchedulersModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterInstance(new SchedulerAdapter(ThreadPoolScheduler.Instance)).As<IThreadPoolScheduler>();
        }
    }
}
