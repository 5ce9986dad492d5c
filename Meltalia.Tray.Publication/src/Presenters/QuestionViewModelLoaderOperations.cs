/*
 * Builds a QuestionViewModel for one question of a publication. It copies the emitter, body and
 * footer fields, derives the header and an accent brush, and wraps the answer options in an
 * AnswersViewModel. The answers' command is a composite that runs two registered commands: one
 * marks the answers view model as transitioning and one calls the supplied send action with the
 * chosen answer. The header either stands alone or is prefixed with a greeting built from the
 * optional first name.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Publication.ViewModels;
using Meltalia.Tray.Utils.Options;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using TriggerType = Meltalia.Tray.Domain.Publications.TriggerType;

namespace Meltalia.Tray.Publication.Presenters
{   
    internal static class QuestionViewModelLoaderOperations
    {
        public static QuestionViewModel CreateQuestionViewModel(this Question question, PublicationDef publicationDef,
            Action<UserAnswerViewModel> sendResponsesAction,
            Func<Option<string>> getFirstName, Action<Uri> openUri,
            ITranslatableResources translatableResources, Branding branding,
            bool isFirstAppearance, Action closePopupAction, TriggerType triggerType)
        {
            // IsFirstQuestion compares this question with Equals against the first entry of the
            // publication's questions. The branding accent colour string is parsed by
            // ColorConverter into a solid brush.
            return new QuestionViewModel(publicationDef.Design, translatableResources)
                {
                    Answers = CreateAnswersViewModel(question.Answers, sendResponsesAction, translatableResources, branding, question.Comment),
                    HeaderText = FormulateHeader(question, getFirstName, publicationDef.Design),
                    QuestionText = question.Body,
                    EmitterIcon = publicationDef.Emitter.Picture,
                    EmitterName = publicationDef.Emitter.Name,
                    EmitterTitle = publicationDef.Emitter.Title,
                    FooterText = question.Footer,
                    IsFirstQuestion = publicationDef.Questions.First().Equals(question),
                    IsFirstAppearance = isFirstAppearance,
                    OpenUriCommand = new DelegateCommand<Uri>(openUri),
                    AccentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(branding.AccentColor)),
                    Close = closePopupAction,
                    TriggerType = triggerType
                };
        }

        static string FormulateHeader(Question question, Func<Option<string>> getFirstName, TrayDesign guiDesign)
        {
            // A null or empty greeting returns the bare header and skips the first-name lookup
            // entirely.
            return string.IsNullOrEmpty(question.Greeting) ? question.Header : FormulateHeaderWithGreeting(question, getFirstName, guiDesign);
        }

        static string FormulateHeaderWithGreeting(Question question, Func<Option<string>> getFirstName, TrayDesign guiDesign)
        {
            var header = new StringBuilder();
            header.Append(GreetingsFormulationOperations.FormulateGreeting(question.Greeting, getFirstName()));
            // For a greeting result "Hi Ann" and a header "Your view?", the OverAll design puts
            // the two parts on separate lines, and any other design gives "Hi Ann Your view?".
            if (guiDesign == TrayDesign.OverAll)
            {
                header.AppendLine();
            }
            else
            {
                header.Append(" ");
            }
            
            header.Append(question.Header);
            return header.ToString();
        }

        static AnswersViewModel CreateAnswersViewModel(Answers answers, Action<UserAnswerViewModel> sendResponseAction,
                                                       ITranslatableResources translatableResources, Branding branding, string commentText)
        {
            // The view model gets the composite command before the two delegates are registered on
            // it, so executing the command it holds triggers both.
            var command = new CompositeCommand();
            var vm = new AnswersViewModel(answers.Options, answers.Type, command, translatableResources, branding, commentText);
            command.RegisterCommand(new DelegateCommand<UserAnswerViewModel>(_ => vm.IsTransitioning = true));
            command.RegisterCommand(new DelegateCommand<UserAnswerViewModel>(sendResponseAction));
            return vm;
        }
    }
}
