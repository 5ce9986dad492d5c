/*
 * Turns a string containing [label](url) links into an ordered sequence of text and link elements,
 * dropping empty pieces. One regex captures each link's label and URL, and a second splits the
 * string around the links. If any URL fails the check in CreateUri, the whole input is returned as
 * a single text element.
 */
namespace Meltalia.Tray.Domain.Markup {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text.RegularExpressions;
  using NLog;

  public static class TextMarkupParser {
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    private static readonly Regex MarkupItLinkRegex = new Regex(@"\[(?<Label>[^]]+)\]\((?<Url>[^)]+)\)", RegexOptions.Compiled);

    private static readonly Regex MarkupItLinkSplitRegex = new Regex(@"\[[^]]+\]\([^)]+\)", RegexOptions.Compiled);

    public static IEnumerable<IFlowElement> ParseMarkup(this string text) {
      try {
        var links = MarkupItLinkRegex.Matches(text)
          .OfType<Match>()
          .Select(match => new LinkElement(
            match.Groups["Label"].Value,
            CreateUri(match.Groups["Url"].Value)))
          .ToList();

        var textList = MarkupItLinkSplitRegex.Split(text)
          .Select(t => new TextElement(t))
          .ToList();

        // Split yields one more text piece than there are links, and Zip stops at the shorter
        // list, so the last piece is appended separately. Example: one link between "a " and " d"
        // gives "a ", the link, then " d".
        var final = textList
          .Zip(links, (txt, link) => new IFlowElement[] { txt, link })
          .SelectMany(el => el)
          .Concat(textList.Cast<IFlowElement>().TakeLast(1))
          .Where(el => !el.IsEmpty);
        return final;
      }
      catch (UriFormatException e) {
        log.Error(e, "Malformed URI in markup {text}", text);
        return new[] { new TextElement(text) };
      }
    }

    /// <summary>
    /// Throws the same exception type that ParseMarkup catches, so one bad URL sends the whole text
    /// to the fallback.
    /// </summary>
    private static Uri CreateUri(string uriString) {
      if (!Uri.IsWellFormedUriString(uriString, UriKind.RelativeOrAbsolute)) {
        throw new UriFormatException();
      }
      return new Uri(uriString);
    }
  }
}
