using System.Windows.Controls;

namespace Meltalia.Tray.Publication.Views
{
    /// <summary>
    /// Hosts the question region, where the question and final message views are shown.
    /// </summary>
    public partial class QuestionContainerView : UserControl
    {
        public QuestionContainerView()
        {
            InitializeComponent();
        }
    }
}
