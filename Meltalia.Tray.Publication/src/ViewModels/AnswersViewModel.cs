using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Services.Interfaces;

namespace Meltalia.Tray.Publication.ViewModels
{
    /// <summary>
    /// The answer options of one question. A single, scale or NPS answer is sent on selection; a
    /// multiple answer is sent with the selected options when confirmed.
    /// </summary>
    internal class AnswersViewModel : INotifyPropertyChanged
    {
        private readonly ICommand answerCommand;
        private bool isTransitioning;
        private string comment = "";

        public AnswersViewModel(IEnumerable<Answer> options,
                                AnswerType type,
                                ICommand answerCommand,
                                ITranslatableResources translatableResources,
                                Domain.Branding.Branding branding,
                                string commentText)
        {
            this.answerCommand = answerCommand;
            Options = options.Select(o => new AnswerOptionViewModel(o)).ToArray();
            Type = type;
            Resources = translatableResources;
            CommentText = commentText;
            AccentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(branding.AccentColor));
            SelectAnswerCommand = new DelegateCommand<AnswerOptionViewModel>(option => SendAnswer(new[] { option.Answer }));
            SubmitCommand = new DelegateCommand<object>(_ => SendAnswer(Options.Where(o => o.IsSelected).Select(o => o.Answer).ToArray()));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public AnswerOptionViewModel[] Options { get; }

        public AnswerType Type { get; }

        public ITranslatableResources Resources { get; }

        public SolidColorBrush AccentColor { get; }

        /// <summary>
        /// The label of the comment box; null or empty when the question asks for no comment.
        /// </summary>
        public string CommentText { get; }

        public bool HasComment => !string.IsNullOrEmpty(CommentText);

        /// <summary>
        /// Never null: the response mapping rejects a null comment.
        /// </summary>
        public string Comment
        {
            get => comment;
            set => comment = value ?? "";
        }

        public bool IsTransitioning
        {
            get => isTransitioning;
            set
            {
                if (isTransitioning != value)
                {
                    isTransitioning = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand SelectAnswerCommand { get; }

        public ICommand SubmitCommand { get; }

        private void SendAnswer(Answer[] answers)
        {
            // Once an answer is on its way, further clicks during the transition are ignored;
            // a multiple answer confirmed with no option selected sends nothing.
            if (IsTransitioning || answers.Length == 0)
            {
                return;
            }

            answerCommand.Execute(new UserAnswerViewModel(answers, Comment));
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    internal class AnswerOptionViewModel
    {
        public AnswerOptionViewModel(Answer answer)
        {
            Answer = answer;
        }

        public Answer Answer { get; }

        public string Caption => Answer.Caption;

        public string Id => Answer.Id;

        public bool IsSelected { get; set; }
    }
}
