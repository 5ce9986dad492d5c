/*
 * Presenter-side operations for one displayed publication. For a question id, it builds a question
 * view model and a fresh view, and publishes the view through CurrentViewObservable. Answers
 * reported by that view model are forwarded as domain UserAnswer records through
 * ResponseAnswersObservable. Status changes and responses are saved through the injected update
 * callback. After completion, a reused final-message view is shown if the definition has a final
 * message. Popup closing, questions-view activation and URI opening are delegated to injected
 * actions, and the latest question view model is kept so its status and collapse state can be read
 * or reset later.
 */
using System;
using System.Reactive.Subjects;

using Meltalia.Tray.Domain.Flow;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Publication.ViewModels;
using Meltalia.Tray.Publication.Views;
using Meltalia.Tray.Utils;
using Meltalia.Tray.Utils.Options;

using System.Reactive;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Customization;

namespace Meltalia.Tray.Publication.Presenters
{
    class PublicationPresenterOperations : IPublicationPresenterOperations
    {
        private readonly Action activateQuestionsView;
        private readonly Action closePopupAction;
        private readonly Func<IView> createQuestionView;
        private readonly IView finalMessageView;
        private readonly Action<Uri> openUri;
        private readonly Func<Option<string>> retrieveUserName;
        private readonly ITranslatableResourcesProvider translatableResourcesProvider;
        private readonly Action<Domain.Publications.Publication> updateResponse;
        private readonly IBrandingProvider brandingProvider;
        private readonly ICustomizationProvider customizationProvider;

        /// <summary>
        /// Emits every view to display: question views and the final-message view. A plain Subject
        /// does not replay, so a subscriber attached after a load misses that view.
        /// </summary>
        private readonly Subject<object>            currentViewSubject          = new Subject<object>();
        /// <summary>
        /// Receives one UserAnswer each time the current question view model reports an answer,
        /// tagged with that question's id.
        /// </summary>
        private readonly Subject<UserAnswer> responseAnswersSubject = new Subject<UserAnswer>();
        /// <summary>
        /// Empty until the first question loads; each later load replaces it, so Status and
        /// ResetViewCollapseState always refer to the latest question.
        /// </summary>
        private Option<QuestionViewModel> currentQuestionViewModel = Option.Empty<QuestionViewModel>();

        public PublicationPresenterOperations(Func<IView> createQuestionView,
                                              Func<Option<string>> retrieveUserName,
                                              IView finalMessageView,
                                              Action<Domain.Publications.Publication> updateResponse,
                                              Action closePopupAction,
                                              IObservable<Unit> popupClosed,
                                              Action<Uri> openUri,
                                              Action activateQuestionsView,
                                              ITranslatableResourcesProvider translatableResourcesProvider,
                                              IBrandingProvider brandingProvider,
                                              ICustomizationProvider customizationProvider)
        {
            this.createQuestionView          = createQuestionView;
            this.finalMessageView            = finalMessageView;
            this.updateResponse              = updateResponse;
            this.closePopupAction            = closePopupAction;
            this.activateQuestionsView = activateQuestionsView;
            this.translatableResourcesProvider = translatableResourcesProvider;
            this.openUri = openUri;
            this.retrieveUserName = retrieveUserName;
            this.brandingProvider = brandingProvider;
            this.customizationProvider = customizationProvider;
            PopupClosed = popupClosed;
        }

        /// <summary>
        /// After this, pushing into either subject, for example from a late answer callback, throws
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            currentViewSubject.Dispose();
            responseAnswersSubject.Dispose();
        }

        public IObservable<Unit> PopupClosed { get; }

        /// <summary>
        /// If the publication has no question with this id, nothing happens: no view is emitted and
        /// the previous question view model is kept. Translatable resources are picked by the
        /// definition's language identifier, and the view model's answer callback feeds
        /// responseAnswersSubject.
        /// </summary>
        public void LoadQuestion(Domain.Publications.Publication publication,
                                 string questionId,
                                 bool isFirstAppearance)
        {
            publication
                .GetQuestionWithId(questionId)
                .Select(q => QuestionViewModelLoaderOperations.CreateQuestionViewModel(q,
                                                                                      publication.Definition,
                                                                                      userAnswer => responseAnswersSubject.OnNext(AnswersActionsHelpers.TransformUserAnswer(q.Id, userAnswer)),
                                                                                      retrieveUserName,
                                                                                      openUri,
                                                                                      translatableResourcesProvider.GetTranslatableResources(publication.Definition.LanguageIdentifier),
                                                                                      brandingProvider.Branding,
                                                                                      isFirstAppearance,
                                                                                      closePopupAction,
                                                                                      publication.Trigger))
                .WhenHasValue(CreateQuestionView);
        }

        /// <summary>
        /// Mutates the publication's response in place before passing the whole publication to the
        /// update callback. RegisterResponse passes it on without touching the status.
        /// </summary>
        public void UpdateStatus(Domain.Publications.Publication publication, ResponseStatus responseStatus)
        {
            publication.Response.Status = responseStatus;
            updateResponse(publication);
        }

        public void RegisterResponse(Domain.Publications.Publication publicationWithResponses)
        {
            updateResponse(publicationWithResponses);
        }

        /// <summary>
        /// The single finalMessageView instance is reused; each call replaces its DataContext. When
        /// there is no final message, no view is emitted.
        /// </summary>
        public void ShowFinalMessageIfAny(Domain.Publications.Publication completedPublication)
        {
            if (completedPublication.Definition.HasFinalMessage)
            {
                finalMessageView.DataContext = FinalMessageViewModelLoaderOperations.CreateFinalMessageViewModel(completedPublication.Definition, openUri, brandingProvider.Branding, completedPublication.Definition.Design, customizationProvider.Customization.FinalLogo);
                ShowView(finalMessageView);
            }
        }

        public void ClosePopup()
        {
            closePopupAction();
        }

        public void ActivateQuestionsView()
        {
            activateQuestionsView();
        }

        public IObservable<object> CurrentViewObservable
        {
            get
            {
                return currentViewSubject;
            }
        }

        public IObservable<UserAnswer> ResponseAnswersObservable
        {
            get
            {
                return responseAnswersSubject;
            }
        }

        /// <summary>
        /// Used only for the final-message view; question views are emitted directly in
        /// CreateQuestionView.
        /// </summary>
        private void ShowView(IView view) { currentViewSubject.OnNext(view); }

        /// <summary>
        /// The view model is stored before the view is emitted, so Status already reflects the new
        /// question while subscribers handle the view. Unlike the final-message view, each question
        /// gets a new view from the factory.
        /// </summary>
        private void CreateQuestionView(QuestionViewModel vm)
        {
            currentQuestionViewModel = vm.AsOption();
            IView view = createQuestionView();
            view.DataContext = vm;
            currentViewSubject.OnNext(view);
        }

        public void ResetViewCollapseState()
        {
            currentQuestionViewModel.Do(vm => vm.ResetViewCollapseState());
        }

        /// <summary>
        /// Empty until a question has been loaded; afterwards, the status of the latest question
        /// view model.
        /// </summary>
        public Option<ResponseStatus> Status
        {
            get
            {
                return currentQuestionViewModel.Select(vm => vm.Status);
            }
        }

    }
}
