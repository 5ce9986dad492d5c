/*
 * Fills a greeting template by replacing each {…} placeholder with the user's first name, logging
 * whether a name was available.
 */
using System.Text.RegularExpressions;
using NLog;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Publication.Presenters
{
    public static class GreetingsFormulationOperations
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        public static string FormulateGreeting(string greeting, Option<string> firstName)
        {
            firstName.Do(fn =>
            {
                log.Debug("firstname Value is {firstName} (not empty), length is {length}", fn, fn.Length);
            });

            firstName.WhenEmpty(() =>
            {
                log.Debug("firstname is empty, we will use the placeholder");
            });

            // A placeholder is replaced by the first name only when it is present and not the
            // empty string; otherwise the text inside the braces is used. Example: "Hello
            // {there}!" gives "Hello Ann!" for Ann, and "Hello there!" with no name.
            MatchEvaluator matchEvaluator = m => firstName.Where(s => s != string.Empty).ValueOr(m.Groups["placeholder"].Value);

            // The lazy [^{]+? stops at the first closing brace and never spans an opening brace,
            // so "{a}{b}" is two placeholders; a lone "{}" does not match.
            var result = Regex.Replace(greeting, @"{(?<placeholder>[^{]+?)}", matchEvaluator);

            log.Debug("Calling FormulateGreeting({greeting}, {firstName}) => {regexReplace}", greeting, firstName, result);

            return result;
        }
    }
}
