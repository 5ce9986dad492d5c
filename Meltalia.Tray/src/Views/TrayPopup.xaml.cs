/*
 * Code-behind for the tray popup. After loading its XAML, it turns on display text formatting and
 * layout rounding through reflection, takes focus when opened, and activates its child visual
 * whenever the mouse enters or is captured.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Meltalia.Tray.Utils;

namespace Meltalia.Tray.Views
{
    public partial class TrayPopup
    {
        public TrayPopup()
        {
            this.InitializeComponent();

            this.SetTextFormattingModeIfAvailable();
            this.SetUseLayoutRoundingIfAvailable();
        }

        private void SetUseLayoutRoundingIfAvailable()
        {
            // Type.GetType returns null when this assembly-qualified type can't be loaded, and the
            // null-conditional calls then skip the setting instead of failing.
            var frameworkElementType =
                System.Type.GetType(
                    "System.Windows.FrameworkElement, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
            var useLayoutSetMethod = frameworkElementType?.GetProperty("UseLayoutRounding").GetSetMethod();
            useLayoutSetMethod?.Invoke(this, new object[] {true});
        }

        protected override void OnOpened(System.EventArgs e)
        {
            base.OnOpened(e);

            //focus is moved to prevent offscreen rendering
            this.Focus();
        }

        override protected void OnGotMouseCapture(MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);

            // Runs on mouse capture as well as on mouse enter, so the child is activated through
            // the Win32 helper however the mouse interaction begins.
            Win32VisualExtensions.ActivateVisual(this.Child);
        }

        override protected void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            Win32VisualExtensions.ActivateVisual(this.Child);
        }

        private void SetTextFormattingModeIfAvailable()
        {
            var textOptionsType =
                System.Type.GetType(
                    "System.Windows.Media.TextOptions, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
            var setTextFormattingModeMethod = textOptionsType?.GetMethod("SetTextFormattingMode");

            setTextFormattingModeMethod?.Invoke(null, new object[] {this, 1}); //Display mode 
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            // Closing only sets IsOpen to false; the popup object remains and can be opened again.
            this.IsOpen = false;
        }
    }
}
