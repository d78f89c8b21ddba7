/*
 * A draggable guide dialog holding a PlayVM: its guide button closes the dialog and asks the view
 * model to show the verification window, while its close button only closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CP.MainFrame.Module.Play.ViewModel;
using System.Windows.Markup;

namespace CP.MainFrame.Module.Play
{
    public partial class LiveGuideWnd : Window, IComponentConnector
    {
        private readonly PlayVM _vm;

        internal LiveGuideWnd(PlayVM vm)
        {
            InitializeComponent();
            _vm = vm;
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // DragMove works only while the left button is held down, and any exception it
                // throws is ignored so a click never shows an error.
                if (e.ButtonState == MouseButtonState.Pressed) this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        void OnGuideBtnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
            _vm?.ShowVerifyWnd();
        }

        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
