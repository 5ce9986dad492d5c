/*
 * Wraps a Stateless machine over PublicationState. The Trigger methods fire events, and
 * ConfigureStatesWith wires each state's entry and exit actions to an IPublicationFlowOperations,
 * which fires triggers back through Triggers. The normal path runs from NoQuestion to Question on
 * a publication, then to Answered on an answer, then to Question or Completed as ComputeNextStep
 * decides, and back to NoQuestion once the final message is done. EmptyPubListReceived leaves
 * Question or Answered for NoQuestion. ConfigureStatesWith must run before any trigger is fired.
 */
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Responses;
using NLog;
using Stateless;

using PublicationT = Meltalia.Tray.Domain.Publications.Publication;

namespace Meltalia.Tray.Domain.Flow.Internal
{
    internal class PublicationFlowStateMachine : IPublicationFlow, IPublicationTriggers
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly StateMachine<PublicationState, PublicationTrigger>.TriggerWithParameters<UserAnswer> answerTrigger;
        private readonly StateMachine<PublicationState, PublicationTrigger> machine;
        private readonly StateMachine<PublicationState, PublicationTrigger>.TriggerWithParameters<PublicationT> publicationTrigger;
        private PublicationState state;

        public PublicationFlowStateMachine()
        {
            // State is stored outside the machine through the property, so every transition is
            // logged by its setter; the machine starts at the enum's default value.
            this.machine = new StateMachine<PublicationState, PublicationTrigger>(() => State, s => State = s);
            // Parameterised triggers let Fire pass the publication or answer into the matching
            // OnEntryFrom handlers.
            this.publicationTrigger = this.machine.SetTriggerParameters<PublicationT>(PublicationTrigger.Publication);
            this.answerTrigger = this.machine.SetTriggerParameters<UserAnswer>(PublicationTrigger.Answer);
        }

        public PublicationState State
        {
            get => this.state;
            private set
            {
                log.Debug("New state: {value}", value);
                this.state = value;
            }
        }

        public IPublicationTriggers Triggers => this;

        public void TriggerFinalMessageDone()
        {
            log.Debug("Triggering final message is done");
            machine.Fire(PublicationTrigger.FinalMessageDone);
        }

        public void TriggerPublication(PublicationT publication)
        {
            log.Debug("Triggering publication {publication}", publication);
            machine.Fire(this.publicationTrigger, publication);
        }

        public void TriggerAnswer(UserAnswer answer)
        {
            log.Debug("Triggering answer for question {answer.QuestionId}", answer.QuestionId);
            machine.Fire(this.answerTrigger, answer);
        }

        public void TriggerAnswerDisplayed()
        {
            log.Debug("Triggering answer displayed");
            machine.Fire(PublicationTrigger.AnswerDisplayed);
        }

        public void TriggerEmptyPubListReceived()
        {
            log.Debug("Triggering empty pub list received");
            machine.Fire(PublicationTrigger.EmptyPubListReceived);
        }

        /// <summary>
        /// A trigger that is neither permitted nor ignored in the current state makes Stateless
        /// throw; for example, Answer or AnswerDisplayed is not configured for Completed.
        /// </summary>
        public void ConfigureStatesWith(IPublicationFlowOperations operations)
        {
            // Entering NoQuestion by FinalMessageDone or EmptyPubListReceived closes the popup,
            // and the remaining triggers are ignored while in this state.
            machine.Configure(PublicationState.NoQuestion)
                .OnEntryFrom(PublicationTrigger.FinalMessageDone, operations.ClosePopup)
                .OnEntryFrom(PublicationTrigger.EmptyPubListReceived, operations.ClosePopup)
                .Permit(PublicationTrigger.Publication, PublicationState.Question)
                .Ignore(PublicationTrigger.FinalMessageDone)
                .Ignore(PublicationTrigger.EmptyPubListReceived)
                .Ignore(PublicationTrigger.Answer)
                .Ignore(PublicationTrigger.AnswerDisplayed);

            // Each Publication trigger enters or reenters Question, loading the publication and
            // activating the questions view. Entering from Answered only activates the view, since
            // the load handler is bound to the Publication trigger.
            machine.Configure(PublicationState.Question)
                .OnEntryFrom(this.publicationTrigger, operations.LoadPublication)
                .OnEntry(operations.ActivateQuestionsView)
                .PermitReentry(PublicationTrigger.Publication)
                .Permit(PublicationTrigger.Answer, PublicationState.Answered)
                .Permit(PublicationTrigger.EmptyPubListReceived, PublicationState.NoQuestion)
                .Ignore(PublicationTrigger.FinalMessageDone);

            // Both entry actions run on an answer: it is registered, and DisplayAnswer starts a
            // timer that fires AnswerDisplayed, whose target ComputeNextStep chooses. New
            // publications are ignored in this state.
            machine.Configure(PublicationState.Answered)
                .OnEntryFrom(this.answerTrigger, operations.RegisterAnswers)
                .OnEntryFrom(PublicationTrigger.Answer, operations.DisplayAnswer)
                .PermitDynamic(PublicationTrigger.AnswerDisplayed, operations.ComputeNextStep)
                .Permit(PublicationTrigger.EmptyPubListReceived, PublicationState.NoQuestion)
                .Ignore(PublicationTrigger.FinalMessageDone)
                .Ignore(PublicationTrigger.Publication);

            // NotifyRemediation runs on exit, before NoQuestion's entry action closes the popup.
            machine.Configure(PublicationState.Completed)
                .OnEntry(operations.ShowFinalMessageIfAny)
                .Permit(PublicationTrigger.FinalMessageDone, PublicationState.NoQuestion)
                .Ignore(PublicationTrigger.EmptyPubListReceived)
                .Ignore(PublicationTrigger.Publication)
                .OnExit(operations.NotifyRemediation);
        }
    }
}
