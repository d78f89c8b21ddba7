/*
 * Lets the caller read through Result which choice dismissed the alert. The Ok, Cancel and Close
 * handlers only set Result and never close the window; closing is done by OnClick, and the closing
 * hook hands focus back to the owner. Escape sets Result to Close without itself closing the
 * window.
 */
using CP.MainFrame.Module.Public.Model;
using ZenterixFX.UILibrary.Wnd;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// AlertPopup.xaml 的交互逻辑
    /// </summary>
    public partial class AlertPopup : MovableWindow
    {
        public AlertResult Result { get; set; }
        public AlertPopup()
        {
            InitializeComponent();
            this.UseLayoutRounding = true;
            this.Closing += (sender, args) =>
            {
                Owner?.Activate();
            };
            this.KeyDown += (sender, args) =>
            {
                // Any other key leaves Result as it was.
                if (args.Key == Key.Escape)
                    Result = AlertResult.Close;
            };
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            Result = AlertResult.Close;
        }

        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            Result = AlertResult.Cancel;
        }

        private void OnClickOk(object sender, RoutedEventArgs e)
        {
            Result = AlertResult.Ok;
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
