/*
 * Shows the about dialog. Loading fills the version text from the app-wide center info, closing
 * hands focus back to the owner window, and each hyperlink opens its target through the operating
 * system shell.
 */
using ZenterixFX.Log;
using ZenterixFX.UILibrary.Wnd;

using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : MovableWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            this.Closing += (sender, args) =>
            {
                // Owner is null when the dialog was shown without one, and the null-conditional
                // then skips activation.
                Owner?.Activate();
            };
            this.UseLayoutRounding = true;
            Loaded += _onLoaded;
        }

        void _onLoaded(object sender, RoutedEventArgs e)
        {
            VersionText.Text = "当前版本v" + CP.MsgMgr.CenterInfo.Instance.sAppVersion;
        }
        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // A sender that is not a Hyperlink is logged and left unhandled, so no process is
            // started.
            if(!(sender is Hyperlink hyper))
            {
                Logging.Impl.Error("Link is Empty!");
                return;
            }
            Process.Start(new ProcessStartInfo { FileName = hyper.NavigateUri.ToString(), UseShellExecute = true });
            e.Handled = true;
        }
    }
}
