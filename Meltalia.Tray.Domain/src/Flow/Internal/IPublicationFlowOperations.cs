/*
 * Internal contract for the actions the publication flow takes between states, plus the trigger
 * enum whose five values match the IPublicationTriggers methods.
 */
using Meltalia.Tray.Domain.Responses;
using Publication = Meltalia.Tray.Domain.Publications.Publication;

namespace Meltalia.Tray.Domain.Flow.Internal
{
    internal interface IPublicationFlowOperations
    {
        void ShowFinalMessageIfAny();
        void LoadPublication(Publication publication);
        void DisplayAnswer();
        /// <summary>
        /// Returns the PublicationState the flow should move to next.
        /// </summary>
        PublicationState ComputeNextStep();
        void NavigateToNextQuestion();
        void RegisterAnswers(UserAnswer answer);
        void ClosePopup();
        void ActivateQuestionsView();
        void NotifyRemediation();
    }

    internal enum PublicationTrigger
    {
        Publication,
        Answer,
        AnswerDisplayed,
        FinalMessageDone,
        EmptyPubListReceived
    }
}
