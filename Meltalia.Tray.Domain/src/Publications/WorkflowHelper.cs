/*
 * Picks a publication's next question by building a workflow of its questions and following the
 * last answer.
 */
using System.Linq;
using Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Utils.Options;
using Meltalia.Tray.Workflows;
using Meltalia.Tray.Workflows.Model;

namespace Meltalia.Tray.Domain.Publications
{
  internal static class WorkflowHelper
  {
    private const string EndId = "end";

    public static Option<Question> GetNextQuestion(Question[] questions, UserAnswer[] answers)
    {
      // Last answer to first question
      var lastAnswer = answers.LastOrDefault();
      // With no answers yet, the first question is returned.
      if (lastAnswer is null)
      {
        return questions.FirstAsOption();
      }

      // Build the workflow
      var nodes = questions.Select(QuestionToNode);
      var workflow = new Workflow(nodes, EndId);

      // Only the first selected item of the last answer drives the transition; an answer with no
      // items passes a null answer id.
      string nextQuestionId = workflow.GetNext(lastAnswer.QuestionId, lastAnswer.Items.FirstOrDefault()?.AnswerId);
      return questions.FirstOrDefault(q => q.Id == nextQuestionId).AsOption();
    }

    private static Transtion AnswerToTransition(Answer a) => new Transtion(a.Id, a.Next);

    private static Node QuestionToNode(Question q) => new Node(q.Id, q.Answers.Options.Select(AnswerToTransition), q.Answers.DefaultNext);
    }
}
