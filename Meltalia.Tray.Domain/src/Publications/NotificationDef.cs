/*
 * Carries the fixed notification settings of a publication: subject, footer, repeat frequency, an
 * integer duration and a skip flag. PublicationExtensions.ToTimeSpan turns the frequency into an
 * interval.
 */
namespace Meltalia.Tray.Domain.Publications
{
  public class NotificationDef
  {
    public NotificationDef(string subject, string footer, NotificationFrequency frequency, int duration, bool skip)
    {
      Subject = subject;
      Footer = footer;
      Frequency = frequency;
      Duration = duration;
      Skip = skip;
    }

    public string Subject { get; }

    public string Footer { get; }

    public NotificationFrequency Frequency { get; }

    public int Duration { get; }

    public bool Skip { get; }
  }
}
