/*
 * Code-behind that only builds this control from its XAML through InitializeComponent.
 */
using System.Windows.Controls;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray.Publication.Views
{
    public partial class QuestionView : UserControl, IView
    {
        public QuestionView()
        {
            InitializeComponent();
        }
    }
}
