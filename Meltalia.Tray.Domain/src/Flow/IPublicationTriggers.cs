/*
 * Contract for the inputs that drive the publication flow, one method for each value of the
 * internal PublicationTrigger enum.
 */
using Meltalia.Tray.Domain.Responses;
using Publication = Meltalia.Tray.Domain.Publications.Publication;

namespace Meltalia.Tray.Domain.Flow
{
    public interface IPublicationTriggers
    {
        void TriggerFinalMessageDone();
        void TriggerPublication(Publication publication);
        void TriggerAnswer(UserAnswer answer);
        void TriggerAnswerDisplayed();
        void TriggerEmptyPubListReceived();
    }
}
