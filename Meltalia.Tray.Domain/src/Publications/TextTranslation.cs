/*
 * Pairs a text identifier with its translated value.
 */
namespace Meltalia.Tray.Domain.Publications
{
  public class TextTranslation
  {
    public TextTranslation(string id, string value)
    {
      Id = id;
      Value = value;
    }

    public string Id { get; }

    public string Value { get; }
  }
}
