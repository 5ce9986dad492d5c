/*
 * Defines the states a publication flow goes through and the contracts between the flow and its
 * presenter. The flow exposes its current State and a Triggers object that drives it. The
 * presenter loads questions, records responses and status, shows any final message, closes the
 * popup, and publishes popup-closed, current-view and answer streams.
 */
using System;
using System.Reactive;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Flow
{
    public enum PublicationState
    {
        NoQuestion,
        Question,
        Answered,
        Completed,
        FinalMessage
    }

    public interface IPublicationFlow
    {
        PublicationState State { get; }
        IPublicationTriggers Triggers { get; }
    }

    public interface IPublicationPresenterOperations
    {
        IObservable<Unit> PopupClosed { get; }
        IObservable<object> CurrentViewObservable { get; }
        void LoadQuestion(Publications.Publication publication, string questionId, bool isFirstAppearance);
        void UpdateStatus(Publications.Publication publication, ResponseStatus responseStatus);
        void RegisterResponse(Publications.Publication publicationWithResponses);
        void ShowFinalMessageIfAny(Publications.Publication completedPublication);
        void ClosePopup();
        void ActivateQuestionsView();
        void ResetViewCollapseState();
        IObservable<UserAnswer> ResponseAnswersObservable { get; }
        /// <summary>
        /// Empty when the presenter has no response status.
        /// </summary>
        Option<ResponseStatus> Status { get; }
    }
}
