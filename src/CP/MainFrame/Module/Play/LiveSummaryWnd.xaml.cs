/*
 * Shows a small summary window that the user can drag by pressing the left button anywhere on it
 * and close with a button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace CP.MainFrame.Module.Play
{
    public partial class LiveSummaryWnd : Window, IComponentConnector
    {
        public LiveSummaryWnd()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // DragMove throws unless the left button is down, hence the pressed check; any
                // other failure from the drag is swallowed.
                if (e.ButtonState == MouseButtonState.Pressed) this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
