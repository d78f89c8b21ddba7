/*
 * Maps UI dispatcher messages, keyed by the full name of their type, to actions on login state,
 * alert popups, the main window's pages and search box, and trial notice dialogs. A static flag
 * makes repeat calls to InitHandlers, from any instance, register nothing more.
 */
using System.Windows;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.Public;
using CP.MainFrame.Module.Public.Model;
using CP.MsgMgr.Login;
using ZenterixFX.Dispatcher;

namespace CP.MainFrame.Utility
{
    /// <summary>
    /// 注册主界面相关的消息处理, 只注册一次
    /// </summary>
    internal class UiHandler
    {
        private static bool _inited;

        /// <summary>
        /// Read again on every use; it is null when there is no application or its main window is
        /// not a MainWindow, which is why the handlers check it first.
        /// </summary>
        private static MainWindow Main => Application.Current?.MainWindow as MainWindow;

        internal void InitHandlers()
        {
            if (_inited)
            {
                return;
            }
            _inited = true;

            var dispatcher = UIDispatcher.Instance;
            dispatcher.Register(typeof(UserLogout).ToString(), o => LoginImpl.Instance.Logout());
            dispatcher.Register(typeof(ShowAlertPopupReq).ToString(), o => AlertPopupHelper.Show((ShowAlertPopupReq)o));
            dispatcher.Register(typeof(ShowGameDetail).ToString(), o => Main?.ShowPage(Main.DetailPage));
            dispatcher.Register(typeof(JumpToSearchPage).ToString(), o => Main?.ShowPage(Main.SearchResultPage));
            dispatcher.Register(typeof(CloseSearchPopup).ToString(), o =>
            {
                if (SearchVM.Instance.SearchPopup != null)
                {
                    SearchVM.Instance.SearchPopup.IsOpen = false;
                }
            });
            dispatcher.Register(typeof(ClickHistoryItem).ToString(), o =>
            {
                if (Main != null)
                {
                    Main.SearchBox.Text = ((ClickHistoryItem)o).sKey;
                }
            });
            // Show alone does not un-minimize a window, so a minimized window is restored to
            // Normal before it is activated.
            dispatcher.Register(typeof(ShowMainWindow).ToString(), o =>
            {
                Main?.Show();
                if (Main?.WindowState == WindowState.Minimized)
                {
                    Main.WindowState = WindowState.Normal;
                }
                Main?.Activate();
            });
            dispatcher.Register(typeof(TrialNoteWindow.TrialNoteInfo).ToString(), o =>
            {
                var info = (TrialNoteWindow.TrialNoteInfo)o;
                // Uses the owner given in the message when set, otherwise the main window;
                // ShowDialog blocks this handler until the notice closes.
                new TrialNoteWindow(info) { Owner = info.owner ?? Main }.ShowDialog();
            });
            dispatcher.Register(typeof(ShowTrialRemain).ToString(), o =>
            {
                var remain = (ShowTrialRemain)o;
                // Builds a notice from the remain message; iUsedTime is divided by 60 with integer
                // division, so 150 gives 2 minutes, and this window is always owned by the main
                // window.
                var info = new TrialNoteWindow.TrialNoteInfo
                {
                    sGameUri = remain.sUri,
                    sGameName = remain.sGameName,
                    sContentTxt = $"本次已试玩{remain.iUsedTime / 60}分钟",
                    sLowerBtnTxt = "知道了",
                    bShowCloseBtn = true,
                    sSteamUri = remain.sSteamUri,
                };
                new TrialNoteWindow(info) { Owner = Main }.ShowDialog();
            });
        }
    }
}
