using NLog;
using Autofac;
using Meltalia.Tray.Domain.Flow;
using Meltalia.Tray.Publication.Startables;
using Meltalia.Tray.Publication.ViewModels;
using Meltalia.Tray.Publication.Views;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Domain.Branding;

namespace Meltalia.Tray.Publication.Presenters
{
    /// <summary>
    /// Registered as a singleton startable; Start does no work.
    /// </summary>
    [RegisterAs(typeof(IStartable), IsSingleton = true)]
    class PublicationPresenter : IStartable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private readonly IQuestionRegionHandler questionRegionHandler;

        private object currentView;

        private object CurrentView
        {
            get
            {
                return currentView;
            }
            // Setting the same instance does nothing. Otherwise, when the previous view was a
            // QuestionView it is replaced in the region; in every other case the new view is
            // added.
            set
            {
                if (object.ReferenceEquals(currentView, value))
                {
                    return;
                }

                // Captured before the assignment because the replace call needs the outgoing view.
                var existingView = currentView.As<QuestionView>();

                currentView = value;

                existingView.WhenHasValue(existing => questionRegionHandler.ReplaceViewInRegion(currentView, existing))
                    .WhenEmpty(() => questionRegionHandler.AddViewToRegion(currentView));
            }
        }

        public void Start()
        {
            // Intentionally left empty
        }

        private void ActivateQuestionsView()
        {
            log.Debug("Activating message view");
            questionRegionHandler.ActivateRegion();
        }
    }
}
