/*
 * Turns a question's answer options into commands the view can bind. Each option id maps to a
 * command that starts the option's process and/or opens its URL, or to a command that does nothing
 * when the option has no action. Also converts a user's answer view model into the domain
 * UserAnswer record.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Domain.Flow;
using Meltalia.Tray.Domain.Publications;
using UIResponses = Meltalia.Tray.Domain.Responses;
using Meltalia.Tray.Publication.ViewModels;

namespace Meltalia.Tray.Publication.Presenters
{
    static class AnswersActionsHelpers
    {
        //command that does nothing. Necessary because DelegateCommands require non-null execute delegate.
        static readonly ICommand NoActionCommand = new DelegateCommand<object>(_ => { });

        /// <summary>
        /// The id-to-command table is built once, up front. An id that is not among the options
        /// makes the returned command throw KeyNotFoundException, and duplicate option ids make
        /// ToDictionary throw ArgumentException at creation.
        /// </summary>
        public static DelegateCommand<string> CreateAnswerCommand(this Answers answers,
                                                                  Action<ProcessDef> startProcess,
                                                                  Action<Uri> openUri)
        {
            var commandPerId = answers.Options.ToDictionary(option => option.Id, option => option.Action.Select(action => CreateCommandForAnswerAction(action, startProcess, openUri)).ValueOr(NoActionCommand));
            return new DelegateCommand<string>(id => commandPerId[id].Execute(null));
        }

        public static ICommand CreateCommandForAnswerAction(AnswerAction answerAction, Action<ProcessDef> startProcess, Action<Uri> openUri)
        {
            // The process command is registered before the URL command, so when an action has
            // both, the process starts first and the URI opens second.
            var compositeCommand = new CompositeCommand();
            answerAction.Process.Select(p => new DelegateCommand<object>(_ => startProcess(p))).WhenHasValue(compositeCommand.RegisterCommand);
            answerAction.Url.Select(url => new DelegateCommand<object>(_ => openUri(url))).WhenHasValue(compositeCommand.RegisterCommand);
            return compositeCommand;
        }

        public static UIResponses.UserAnswer TransformUserAnswer(string questionId, UserAnswerViewModel userAnswer)
        {
            // Each selected answer contributes only its Id, and the last argument is a literal
            // false for every answer built here.
            return new UIResponses.UserAnswer(questionId,
                                              userAnswer.Answers.Select(a => new UIResponses.UserAnswerItem(a.Id)).ToArray(),
                                              userAnswer.Comment,
                                              false);
        }
    }
}
