/*
 * Supplies translation keys: four fixed keys, plus per-question and per-answer keys built from
 * string templates.
 */
namespace Meltalia.Tray.Data {
  public static class TranslationIdProvider {
    public static string EmiterTitleTextId => "emitter_title";
    public static string NotificationSubjectTextId => "notif_subject";
    public static string NotificationFooterTextId => "notif_footer";
    public static string FinalMessageTextId => "final_msg";

    /// <summary>
    /// Ids are inserted exactly as given: question "3" gives "q3_greeting".
    /// </summary>
    public static string GetQuestionGreetingTextId(string questionId) => $"q{questionId}_greeting";
    public static string GetQuestionHeaderTextId(string questionId) => $"q{questionId}_header";
    public static string GetQuestionBodyTextId(string questionId) => $"q{questionId}_body";
    public static string GetQuestionFooterTextId(string questionId) => $"q{questionId}_footer";
    public static string GetQuestionCommentTextId(string questionId) => $"q{questionId}_comment";
    /// <summary>
    /// Question "2" with answer "5" gives "q2_a5_caption".
    /// </summary>
    public static string GetAnswerCaptionTextId(string questionId, string answerId) => $"q{questionId}_a{answerId}_caption";
  }
}
