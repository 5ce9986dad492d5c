/*
 * Carries out the side effects of the publication flow state machine, whose entry and exit actions
 * call into this class. It tracks the loaded publication and question, drives the presenter and
 * fires triggers back on the machine. Feed selections become Publication triggers, and an empty
 * list during an investigation becomes EmptyPubListReceived. Timers on the timer scheduler are
 * moved to the dispatcher before firing AnswerDisplayed or FinalMessageDone. Declines and closed
 * remediation pipes clear the current publication, and the last requested publication is kept for
 * loading once the popup closes.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Feeds;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Options;
using NLog;

using PublicationT = Meltalia.Tray.Domain.Publications.Publication;
using QuestionT = Meltalia.Tray.Domain.Publications.Question;

namespace Meltalia.Tray.Domain.Flow.Internal
{
    internal class PublicationFlowOperations : IPublicationFlowOperations, IDisposable
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// How long a final message stays up before FinalMessageDone is fired automatically.
        /// </summary>
        private static readonly TimeSpan FinalMessageDoneDelay = TimeSpan.FromSeconds(12);
        /// <summary>
        /// Assigning a new timer disposes the previous one, so at most one final-message timer is
        /// pending; setting Disposable.Empty cancels it.
        /// </summary>
        private readonly SerialDisposable currentFinalMessageSubscription = new SerialDisposable();
        private readonly IScheduler dispatcherScheduler;
        /// <summary>
        /// Latest publication requested through LoadPublicationIfNoCurrentPublication. It is empty
        /// at start and after each RefreshCurrentState, and it lets a selection that arrived while
        /// another publication was shown be loaded when the popup closes.
        /// </summary>
        private readonly BehaviorSubject<Option<PublicationT>> lastPublicationLoadRequested = new BehaviorSubject<Option<PublicationT>>(Option.Empty<PublicationT>());
        private readonly IPublicationPresenterOperations presenter;
        private readonly IPublicationsFeed publicationsFeed;
        private readonly CompositeDisposable subscriptions;
        private readonly IScheduler timerScheduler;
        private readonly IPublicationTriggers triggers;
        private PublicationT currentPublication;
        private Option<QuestionT> currentQuestion;

        public PublicationFlowOperations(IPublicationPresenterOperations presenter, IPublicationTriggers triggers, IPublicationsFeed publicationsFeed, IScheduler timerScheduler, IScheduler dispatcherScheduler)
        {
            this.presenter = presenter;
            this.triggers = triggers;
            this.publicationsFeed = publicationsFeed;
            this.timerScheduler = timerScheduler;
            this.dispatcherScheduler = dispatcherScheduler;
            // Selections and list counts are observed on the dispatcher, while the responded and
            // remediation streams are handled on whatever context the feed publishes them. A zero
            // count fires EmptyPubListReceived only for an investigation publication.
            this.subscriptions = new CompositeDisposable
            {
                publicationsFeed.PublicationSelectedObservable
                    .ObserveOn(dispatcherScheduler)
                    .Subscribe(p => LoadPublicationIfNoCurrentPublication(p.AsOption())),
                publicationsFeed.PubListCountObservable
                    .ObserveOn(dispatcherScheduler)
                    .Where(count => count == 0)
                    .Where(_ => currentPublication?.Trigger == TriggerType.Investigation)
                    .Subscribe(_ => triggers.TriggerEmptyPubListReceived()),
                publicationsFeed.RespondedPublicationsObservable.Subscribe(ClearCurrentPublicationIfDeclined),
                publicationsFeed.RespondedRemediationObservable.Subscribe(ClearCurrentPublicationIfDeclined),
                publicationsFeed.RemediationPipeClosedObservable.Subscribe(_ => { ClearCurrentPublicationIfRemedation(); }),
                presenter.PopupClosed.Subscribe(_ => OnPopupClosed())
            };
        }

        public void Dispose()
        {
            this.currentFinalMessageSubscription.Dispose();
            this.lastPublicationLoadRequested.Dispose();
            this.subscriptions.Dispose();
        }

        public void ActivateQuestionsView()
        {
            presenter.ActivateQuestionsView();
        }

        /// <summary>
        /// Runs on entry to Completed. With a final message it shows it and fires FinalMessageDone
        /// after twelve seconds. Without one, or with nothing loaded, it fires FinalMessageDone at
        /// once, which takes Completed to NoQuestion.
        /// </summary>
        public void ShowFinalMessageIfAny()
        {
            if (currentPublication != null && currentPublication.Definition.HasFinalMessage)
            {
                presenter.ShowFinalMessageIfAny(currentPublication);
                currentFinalMessageSubscription.Disposable = Observable
                    .Timer(FinalMessageDoneDelay, timerScheduler)
                    .ObserveOn(dispatcherScheduler)
                    .Subscribe(_ => TriggerFinalMessageDone());
            }
            else
            {
                TriggerFinalMessageDone();
            }
        }

        /// <summary>
        /// Reloads unless the same publication id, request id and next unanswered question are
        /// already loaded, in which case only the view collapse state is reset. Example: the same
        /// id with a new request id is loaded again.
        /// </summary>
        public void LoadPublication(PublicationT publication)
        {
            if (currentPublication?.PublicationId == publication.PublicationId)
            {
                if (currentPublication?.RequestId == publication.RequestId && GetFirstUnansweredQuestionId(currentPublication) == GetFirstUnansweredQuestionId(publication))
                {
                    log.Debug("Skipping reload since current loaded publication already is {publication}, with same current question {question}", publication, GetFirstUnansweredQuestionId(currentPublication));
                    presenter.ResetViewCollapseState();
                    return;
                }
            }

            currentPublication = publication;
            currentQuestion = publication.GetNextQuestion();
            log.Debug("Loading {question}", new
            {
                question = currentQuestion,
                publication = currentPublication
            });
            // true marks a first appearance for the presenter, unlike the false passed when
            // navigating within the publication.
            LoadCurrentQuestion(true);
        }

        /// <summary>
        /// Waits the question transition duration, then fires AnswerDisplayed on the dispatcher,
        /// which makes the machine call ComputeNextStep.
        /// </summary>
        public void DisplayAnswer()
        {
            var duration = Constants.QuestionTransitionDuration;
            Observable
                .Timer(duration.TimeSpan, timerScheduler)
                .ObserveOn(dispatcherScheduler)
                .Subscribe(_ => triggers.TriggerAnswerDisplayed());
        }

        /// <summary>
        /// Serves as the dynamic target after AnswerDisplayed. With no publication or a fully
        /// answered response it chooses Completed; otherwise it advances to the next question
        /// before choosing Question.
        /// </summary>
        public PublicationState ComputeNextStep()
        {
            if (currentPublication == null || currentPublication.Response.Status == ResponseStatus.Fully)
            {
                return PublicationState.Completed;
            }

            NavigateToNextQuestion();
            return PublicationState.Question;
        }

        /// <summary>
        /// Dereferences currentPublication, so callers must check that one is loaded, as
        /// ComputeNextStep does. The question is reloaded only when the next question's id differs
        /// from the shown one.
        /// </summary>
        public void NavigateToNextQuestion()
        {
            var nextQuestion = currentPublication.GetNextQuestion();
            if (currentQuestion.Select(q => q.Id) == nextQuestion.Select(q => q.Id))
            {
                log.Debug("Skipping question reload since currently loaded question already is {currentQuestion}", currentQuestion.Select(q => q.Id));
                return;
            }

            currentQuestion = nextQuestion;
            log.Debug("Navigate to next {question}", new
            {
                question = this.currentQuestion,
                publication = this.currentPublication
            });
            LoadCurrentQuestion(false);
        }

        /// <summary>
        /// The value returned by AddResponseAnswer replaces the current publication.
        /// Non-remediation responses are reported at once; remediation ones wait for
        /// NotifyRemediation when Completed is left.
        /// </summary>
        public void RegisterAnswers(UserAnswer answer)
        {
            if (currentPublication == null)
            {
                return;
            }

            currentPublication = currentPublication.AddResponseAnswer(answer);
            if (currentPublication.Trigger != TriggerType.Remediation)
            {
                presenter.RegisterResponse(currentPublication);
            }
        }

        /// <summary>
        /// Runs on entry to NoQuestion. The state is reset and any remembered publication is
        /// triggered before the popup closes and the feed is told the publication finished.
        /// </summary>
        public void ClosePopup()
        {
            RefreshCurrentState();
            presenter.ClosePopup();
            publicationsFeed.OnNextPublicationFinished();
        }

        public void NotifyRemediation()
        {
            if (currentPublication == null)
            {
                return;
            }

            if (currentPublication.Trigger == TriggerType.Remediation)
            {
                presenter.RegisterResponse(currentPublication);
            }
        }

        /// <summary>
        /// Firing FinalMessageDone here takes Completed to NoQuestion and is ignored in every other
        /// state, so closing the popup ends a completed publication without waiting for the timer.
        /// </summary>
        private void OnPopupClosed()
        {
            // Status is reported only when the presenter has one and a publication is shown: after a
            // decline clears it, the popup may still be opened and closed again.
            presenter.Status.Where(_ => currentPublication != null).Do(status =>
            {
                presenter.UpdateStatus(currentPublication, status);
                publicationsFeed.OnNextPublicationFinished();
            });

            // Proactively ignore final message (in case it has not been canceled before, i.e. if publication end somehow)
            currentFinalMessageSubscription.Disposable = Disposable.Empty;
            TriggerFinalMessageDone();
        }

        /// <summary>
        /// When the remediation pipe closes while a remediation publication is loaded, the popup is
        /// closed and the state is reset as ClosePopup does.
        /// </summary>
        private void ClearCurrentPublicationIfRemedation()
        {
            if (currentPublication?.Trigger == TriggerType.Remediation)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Only a declined response for the loaded publication clears it; the machine's state is
        /// not changed here.
        /// </summary>
        private void ClearCurrentPublicationIfDeclined(PublicationT publication)
        {
            if (publication.Response.Status == ResponseStatus.Declined)
            {
                if (currentPublication?.PublicationId == publication.PublicationId)
                {
                    ClearCurrentPublication();
                }
            }
        }

        private void ClearCurrentPublication()
        {
            log.Debug("Clearing current publication {PubId}", currentPublication?.PublicationId);
            currentPublication = null;
        }

        /// <summary>
        /// Any non-empty option is marked shown, fired as a Publication trigger and then stored as
        /// the last request. Because the trigger runs first, its entry actions still see the
        /// previously stored value.
        /// </summary>
        private void LoadPublicationIfNoCurrentPublication(Option<PublicationT> publication)
        {
            if (publication.IsEmpty())
            {
                return;
            }

            publicationsFeed.OnNextPublicationShown(publication.Value);
            log.Debug("Triggering publication {publication.Value}", publication.Value);
            triggers.TriggerPublication(publication.Value);
            lastPublicationLoadRequested.OnNext(publication);
        }

        private void TriggerFinalMessageDone()
        {
            triggers.TriggerFinalMessageDone();
        }

        private static Option<string> GetFirstUnansweredQuestionId(PublicationT publication)
        {
            var nextQuestion = publication.GetNextQuestion();
            return nextQuestion.Select(q => q.Id);
        }

        private void LoadCurrentQuestion(bool isFirstAppearance)
        {
            currentQuestion.WhenHasValue(
                q => presenter.LoadQuestion(currentPublication, q.Id, isFirstAppearance)
            );
        }

        /// <summary>
        /// Example: if publication A closes and A is also the last requested one, nothing is
        /// loaded; if B was requested while A was open, B is loaded now. The stored request is
        /// cleared first so it is not reused.
        /// </summary>
        private void RefreshCurrentState()
        {
            var currentPubId = currentPublication?.PublicationId;
            log.Debug("Refreshing current publication (" + (currentPublication?.PublicationId) + ")");

            currentPublication = null;
            currentQuestion = Option.Empty<QuestionT>();
            var nextPublicationToLoad = lastPublicationLoadRequested.CurrentValue();
            if (nextPublicationToLoad.Select(p => p.PublicationId == currentPubId).ValueOrFalse()) // if same publication is re-shown after a while (last publication will not get pushed since from same pub)
            {
                nextPublicationToLoad = Option.Empty<PublicationT>();
            }

            lastPublicationLoadRequested.OnNext(Option.Empty<PublicationT>());
            log.Debug("Current publication replaced (" + nextPublicationToLoad.Select(p => p.PublicationId).ValueOrNull() + ")");

            LoadPublicationIfNoCurrentPublication(nextPublicationToLoad);
        }
    }
}
