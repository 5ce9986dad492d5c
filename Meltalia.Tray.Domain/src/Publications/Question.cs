/*
 * Defines the content of a publication: its emitter, notification settings, ordered questions and
 * final message, with each question carrying its answers. Several constructors turn empty optional
 * strings into null, so callers test for null rather than empty. Answer.Next and
 * Answers.DefaultNext feed WorkflowHelper, which turns each question into a workflow node to pick
 * the next question.
 */
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Publications
{
  public class Answer
  {
    /// <summary>
    /// next defaults to an empty string, which is stored as null, so an omitted and an empty next
    /// id behave the same.
    /// </summary>
    public Answer(string caption, string id, string label, string next = "", AnswerAction action = null)
    {
      Caption = caption;
      Id = id;
      Label = label;
      this.Action = action.AsOption();
      Next = !string.IsNullOrEmpty(next) ? next : null;
    }
    public string Caption { get; }

    public Option<AnswerAction> Action { get; }

    public string Id { get; }

    public string Label { get; }

    public string Next { get; }
  }

  public class Answers
  {
    public Answers(AnswerType type,
                   string defaultNext,
                   Answer[] answers)
    {
      Type = type;
      // An empty default-next id becomes null, matching Answer.Next, before it reaches the
      // workflow node.
      DefaultNext = !string.IsNullOrEmpty(defaultNext) ? defaultNext : null;
      Options = answers;
    }

    public AnswerType Type { get; }

    public string DefaultNext { get; }

    public Answer[] Options { get; }
  }

  public class Emitter
  {
    public Emitter(string name, string title, byte[] picture)
    {
      Name = name;
      Title = title;
      Picture = picture;
    }

    public string Name { get; }

    public string Title { get; }

    public byte[] Picture { get; }
  }

  public class PublicationDef
  {
    public PublicationDef(Emitter emitter, NotificationDef notification, Question[] questions, string finalMessage, Data.Dto.Publications.PriorityLevel priority, Data.Dto.Publications.TrayDesign design, string languageIdentifier = null)
    {
      Emitter = emitter;
      Notification = notification;
      Questions = questions;
      FinalMessage = finalMessage;
      // Only the language identifier is normalised here; FinalMessage stays as given and
      // HasFinalMessage checks it for null or empty.
      LanguageIdentifier = !string.IsNullOrEmpty(languageIdentifier) ? languageIdentifier : null;
      Priority = priority;
      Design = design;
    }

    public Emitter Emitter { get; }

    public NotificationDef Notification { get; }

    public Question[] Questions { get; }

    public string FinalMessage { get; }

    public bool HasFinalMessage => !string.IsNullOrEmpty(FinalMessage);

    public string LanguageIdentifier { get; }

    public Data.Dto.Publications.PriorityLevel Priority { get; }

    public Data.Dto.Publications.TrayDesign Design { get; }
  }

  public class Question
  {
    public Question(string id,
                    string label,
                    string greeting,
                    string header,
                    string body,
                    Answers answers,
                    string footer,
                    string comment)
    {
      Id = id;
      Label = label;
      // Greeting, header and footer become null when empty, while Body and Comment are kept
      // exactly as passed.
      Greeting = !string.IsNullOrEmpty(greeting) ? greeting : null;
      Header = !string.IsNullOrEmpty(header) ? header : null;
      Body = body;
      this.Answers = answers;
      Footer = !string.IsNullOrEmpty(footer) ? footer : null;
      Comment = comment;
    }

    public string Id { get; }

    public string Label { get; }
    
    public string Greeting { get; }

    public string Header { get; }

    public string Body { get; }

    public Answers Answers { get; }

    public string Footer { get; }

    public string Comment { get; }
  }
}
