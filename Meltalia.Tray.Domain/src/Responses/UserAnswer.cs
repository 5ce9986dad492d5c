/*
 * Records one user answer: the question id, the selected items, a comment and whether it was
 * skipped. WorkflowHelper reads only the first item when choosing the next question.
 */
namespace Meltalia.Tray.Domain.Responses
{
  public class UserAnswerItem
  {
    public UserAnswerItem(string answerId) => AnswerId = answerId;

    public string AnswerId { get; }
  }

  public class UserAnswer
  {
    public UserAnswer(string questionId, UserAnswerItem[] answerItems, string comment, bool skipped = false)
    {
      QuestionId = questionId;
      Items      = answerItems;
      Skipped    = skipped;
      Comment    = comment;
    }

    public string QuestionId { get; }

    public bool Skipped { get; }

    public string Comment { get; }

    public UserAnswerItem[] Items { get; }
  }
}
