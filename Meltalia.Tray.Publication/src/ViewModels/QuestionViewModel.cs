/*
 * Holds what a question view shows and the choice made in it. The caller fills in the plain
 * properties and sets Close. The four commands move the view between the expanded and collapsed
 * states, and from the collapsed state they record Postponed or Declined in Status before closing.
 * Only IsCollapsed raises PropertyChanged, so changes to the other properties after binding do not
 * reach the view.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Data.Dto.Responses;
using Meltalia.Tray.Domain.Services.Interfaces;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Publication.ViewModels
{
    /// <summary>
    /// One question of a publication. Closing from the question first collapses it into a panel
    /// that asks whether to remind the user later; the choice made there becomes the Status.
    /// </summary>
    internal class QuestionViewModel : DesignAwareViewModel, INotifyPropertyChanged
    {
        private bool isCollapsed;

        public QuestionViewModel(TrayDesign guiDesign, ITranslatableResources translatableResources) : base(guiDesign)
        {
            Resources = translatableResources;
            CollapseCommand = new DelegateCommand<object>(_ => IsCollapsed = true);
            // Back only expands the view again and leaves Status empty; the two closing commands
            // are the only ones that set it.
            BackCommand = new DelegateCommand<object>(_ => IsCollapsed = false);
            RemindLaterCommand = new DelegateCommand<object>(_ => CloseWith(ResponseStatus.Postponed));
            NoCloseItCommand = new DelegateCommand<object>(_ => CloseWith(ResponseStatus.Declined));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatableResources Resources { get; }

        public AnswersViewModel Answers { get; set; }

        public string HeaderText { get; set; }

        public string QuestionText { get; set; }

        public string EmitterName { get; set; }

        public string EmitterTitle { get; set; }

        public string FooterText { get; set; }

        public byte[] EmitterIcon { get; set; }

        public bool IsFirstQuestion { get; set; }

        public bool IsFirstAppearance { get; set; }

        public DelegateCommand<Uri> OpenUriCommand { get; set; }

        public SolidColorBrush AccentColor { get; set; }

        public Action Close { get; set; }

        public Domain.Publications.TriggerType TriggerType { get; set; }

        /// <summary>
        /// Empty until the user chooses "remind me later" (Postponed) or "no, close it" (Declined).
        /// </summary>
        public Option<ResponseStatus> Status { get; private set; } = Option.Empty<ResponseStatus>();

        public bool IsCollapsed
        {
            get => isCollapsed;
            set
            {
                // PropertyChanged is raised only on a real change, so setting the same value twice
                // notifies once.
                if (isCollapsed != value)
                {
                    isCollapsed = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand CollapseCommand { get; }

        public ICommand BackCommand { get; }

        public ICommand RemindLaterCommand { get; }

        public ICommand NoCloseItCommand { get; }

        /// <summary>
        /// This is the only way to clear Status and expand the view again; a reused view model
        /// keeps its previous choice until this runs.
        /// </summary>
        public void ResetViewCollapseState()
        {
            Status = Option.Empty<ResponseStatus>();
            IsCollapsed = false;
        }

        private void CloseWith(ResponseStatus status)
        {
            // Status is set before Close runs, so whatever Close triggers can already read the
            // choice. With no Close set, only Status changes.
            Status = status.AsOption();
            Close?.Invoke();
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // propertyName comes from CallerMemberName, so the call in the IsCollapsed setter
            // reports "IsCollapsed".
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
