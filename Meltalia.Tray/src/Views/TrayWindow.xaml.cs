/*
 * Code-behind for the accessibility tray window, which is shown and hidden rather than closed.
 * Each time it becomes visible, it takes focus and moves to the right edge of the work area. Close
 * requests are cancelled and turned into hiding, and minimizing is undone. Like the popup, it
 * turns on display text formatting and layout rounding through reflection when those members
 * exist.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using NLog;

namespace Meltalia.Tray.Views
{
    public partial class TrayWindow
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private static double TrayWindowWidth => 500.0;

        public TrayWindow()
        {
            this.InitializeComponent();

            this.SetTextFormattingModeIfAvailable();
            this.SetUseLayoutRoundingIfAvailable();

            // The event also fires on hiding, so the handler checks IsVisible and positions the
            // window only when it is shown.
            this.IsVisibleChanged += this.HandleIsVisibleChanged;
        }

        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                this.Focus();
                this.Left = CalculatePosition();
            }
        }

        private void SetUseLayoutRoundingIfAvailable()
        {
            var frameworkElementType = Type.GetType("System.Windows.FrameworkElement, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
            var useLayoutSetMethod = frameworkElementType?.GetProperty("UseLayoutRounding").GetSetMethod();
            useLayoutSetMethod?.Invoke(this, new object[] { true });
        }

        private void SetTextFormattingModeIfAvailable()
        {
            var textOptionsType = Type.GetType("System.Windows.Media.TextOptions, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
            var setTextFormattingModeMethod = textOptionsType?.GetMethod("SetTextFormattingMode");

            setTextFormattingModeMethod?.Invoke(null, new object[] { this, 1 });//Display mode 
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            log.Debug("Set Visibility: {visibility}", Visibility.Hidden);
            this.Visibility = Visibility.Hidden;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            log.Debug("Set Visibility: {visibility}", Visibility.Hidden);
            this.Visibility = Visibility.Hidden;
             
            log.Debug("OnClosing (Canceled)");
            // Cancelling keeps the window object alive so it can be shown again; the window was
            // already hidden above.
            e.Cancel = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Example: with a work area whose right edge is at 1920, Left becomes 1920 - 500 - 20 =
        /// 1400, leaving a 20-unit gap after the 500-unit window width.
        /// </summary>
        private double CalculatePosition()
        {
            //Right of the screen
            return SystemParameters.WorkArea.Right - TrayWindowWidth - 20;
        }

        private void WindowStateChanged(object sender, EventArgs e)
        {
            // Minimizing is reversed at once, so the window is only ever hidden or shown in its
            // normal state.
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }
        }
    }
}
