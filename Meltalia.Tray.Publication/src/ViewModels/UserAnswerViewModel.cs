/*
 * Holds a user's answers and their comment, both set in the constructor and exposed read-only.
 */
using System.Collections.Generic;
using Meltalia.Tray.Domain.Publications;

namespace Meltalia.Tray.Publication.ViewModels
{
    internal class UserAnswerViewModel
    {
        public UserAnswerViewModel(IEnumerable<Answer> answers, string comment)
        {
            Answers = answers;
            Comment = comment;
        }

        /// <summary>
        /// The sequence is kept as passed, not copied, so later changes to the source show through
        /// here.
        /// </summary>
        public IEnumerable<Answer> Answers { get; }

        public string Comment { get; }
    }
}
