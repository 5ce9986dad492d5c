/*
 * Carries, read-only, everything needed to display one notification: what to show, for how long,
 * in which language, an optional request id and a flag asking for it to be skipped.
 */
namespace Meltalia.Tray.Domain.Notifications {
  using Meltalia.Tray.Utils.Options;

  public class Notification {
    public Notification(string header, string text, byte[] image, int duration, string languageName, Option<string> requestId, bool skip) {
      Header = header;
      Text = text;
      Image = image;
      Duration = duration;
      LanguageName = languageName;
      RequestId = requestId;
      Skip = skip;
    }

    public string Header { get; }
    public string Text { get; }
    public byte[] Image { get; }
    public int Duration { get; }
    public string LanguageName { get; }
    public Option<string> RequestId { get; }
    public bool Skip { get; }
  }
}
