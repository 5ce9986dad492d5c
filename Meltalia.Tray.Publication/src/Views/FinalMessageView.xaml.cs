/*
 * Code-behind that only builds the control from its XAML through InitializeComponent.
 */
using System.Windows.Controls;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray.Publication.Views
{
    public partial class FinalMessageView : UserControl, IView
    {
        public FinalMessageView()
        {
            InitializeComponent();
        }
    }
}
