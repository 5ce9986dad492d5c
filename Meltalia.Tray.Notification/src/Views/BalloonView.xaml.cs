/*
 * Code-behind for the balloon control, which only loads its XAML.
 */
using System.Windows.Controls;

namespace Meltalia.Tray.Notification.Views
{
    public partial class BalloonView : UserControl
    {
        public BalloonView()
        {
            InitializeComponent();
        }
    }
}
