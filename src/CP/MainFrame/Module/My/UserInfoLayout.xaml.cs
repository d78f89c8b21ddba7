/*
 * Code-behind for the user info panel, which binds to the UserInfoVm singleton. The login and
 * logout buttons forward to LoginImpl. Clicking the id text copies the user's id to the clipboard
 * and shows a tooltip for one second. The play-time buttons open either the QR code popup or the
 * help dialog, each owned by the window that hosts this control.
 */
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.My.ViewModel;
using CP.MainFrame.Module.Public.Model;
using ZenterixFX.Dispatcher;
using ZenterixFX.UILibrary.UI;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZenterixFX.Report;



namespace CP.MainFrame.Module.My
{
    /// <summary>
    /// UserInfoLayout.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoLayout : UserControl
    {
        public UserInfoLayout()
        {
            InitializeComponent();
            DataContext = ViewModel.UserInfoVm.Instance;
        }

        private void OnLoginClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The hosting window is passed so the login UI can use it as owner. Any exception
                // is swallowed, so a failed login prompt leaves the panel unchanged.
                CP.MsgMgr.Login.LoginImpl.Instance.CheckAndShow(Window.GetWindow(this));
            }
            catch
            {
            }
        }
        private void OnLogoutClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The UserLogout message is posted before LoginImpl.Logout is called. If either
                // call throws, the exception is ignored.
                ZenterixFX.Dispatcher.UIDispatcher.Instance.PostMessage(new UserLogout() { });
                CP.MsgMgr.Login.LoginImpl.Instance.Logout();
            }
            catch
            {
            }
        }

        private void OnUidMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Copies sZenterixId from the shared CenterInfo, not the text the TextBlock shows.
            Clipboard.SetDataObject(MsgMgr.CenterInfo.Instance.UserInfo.sZenterixId);
            var hyh = sender as TextBlock;
            if (hyh != null)
            {
                // The existing tooltip is kept so it can be restored after the confirmation
                // tooltip closes.
                var oldtt = hyh.ToolTip;
                var tt = new ToolTip {Content = "复制成功"};
                hyh.ToolTip = tt;
                tt.IsOpen = true;

                // A one-second DispatcherTimer runs on the UI thread, so its Tick can touch the
                // tooltip directly. It stops itself in the Tick handler, so it fires only once per
                // click.
                var reset_timer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromSeconds(1)
                };
                reset_timer.Tick += (object b, EventArgs args) =>
                {
                    reset_timer.Stop();
                    tt.IsOpen = false;
                    hyh.ToolTip = oldtt;
                };

                reset_timer.Start();
            }
        }

        private void OnReceivePlayTimeClick(object sender, RoutedEventArgs e)
        {
            // Each click builds a new popup with the default title and content. Show dispatches
            // asynchronously to the UI thread.
            ViewModel.QRCodeHelper.Raw.Owner(Window.GetWindow(this)).Show();
        }

        private void OnPlayTimeHelp(object sender, RoutedEventArgs e)
        {
            new PlayTimeHelpDialog()
            {
                Owner = Window.GetWindow(this)
            }.ShowDialog();
        }
    }
}
