/*
 * A draggable dialog bound to a PlayVM that shows live-stream settings. Its copy button puts the
 * text of tbLiveUrl on the clipboard and shows a confirmation toast. Closing the dialog asks the
 * view model to apply the live info, and a failure in either handler is logged rather than thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CP.MainFrame.Module.Play.ViewModel;
using CP.MainFrame.Module.Public;
using ZenterixFX.Log;
using System.Windows.Markup;

namespace CP.MainFrame.Module.Play
{
    public partial class LiveSettingWnd : Window, IComponentConnector
    {
        private readonly PlayVM _vm;

        internal LiveSettingWnd(PlayVM vm)
        {
            InitializeComponent();
            this.DataContext = vm;
            _vm = vm;
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                if (e.ButtonState == MouseButtonState.Pressed) this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        void OnCopyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Windows clipboard can refuse access while another process has it open, which
                // is why this call sits inside the try block.
                Clipboard.SetDataObject(this.tbLiveUrl.Text);
                ToastBuilder.builder.Owner(this).Content("复制成功").Foreground(System.Windows.Media.Color.FromRgb(0, 249, 166)).Show();
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
        }

        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
                // This runs after Close returns, so ChangeLiveInfo is called once the dialog is
                // already closing.
                _vm?.ChangeLiveInfo();
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
        }
    }
}
