/*
 * Code-behind for the hall's top banner area. It binds to the shared BannerVM singleton and, each
 * time the control loads, asks it for the banner list and checks whether a game should be resumed.
 * A banner click goes through LoginStatusChecker. It then either opens the custom game dialog or
 * posts messages that load and show the selected cloud game.
 */
using System.Windows;
using System.Windows.Controls;
using CP.MainFrame.Module.Hall.Control;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.Game;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using System.Windows.Controls.Primitives;

namespace CP.MainFrame.Module.Hall
{
    /// <summary>
    /// BannerLayout.xaml 的交互逻辑
    /// </summary>
    public partial class BannerLayout : UserControl
    {
        private readonly BannerVM _vm;

        public BannerLayout()
        {
            InitializeComponent();
            UseLayoutRounding = true; //布局时使用一致的空白区舍入
            // Loaded can fire more than once in WPF, for example after the control is removed and
            // re-added, so both requests below run on each load.
            Loaded += OnLoaded;
            // BannerVM.Instance is a shared instance, so every BannerLayout binds to the same view
            // model state.
            DataContext = _vm = BannerVM.Instance;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _vm.ReqBannerList();

            // This runs right after the banner request is sent, without waiting for its reply.
            Service.Instance.CheckResumeGame(); //尝试恢复游戏
        }

        private void OnClickBannerControl(object sender, RoutedEventArgs e)
        {
            try
            {
                // The owning window is passed along with the work, and all of the click's work
                // happens inside this lambda.
                LoginStatusChecker.CheckAndRun(Window.GetWindow(this), () =>
                {
                    // When this config flag is set, the modal custom game dialog is shown instead,
                    // and the banner selection is ignored.
                    if (MsgServer.AppConfig.custom_game_id)
                    {
                        var win = new CustomGameWindow
                        {
                            Owner = Application.Current.MainWindow
                        };
                        win.ShowDialog();
                        return;
                    }

                    // The selection is read from a static on BannerControl rather than from the
                    // sender. A null selection or an empty game id stops here after logging.
                    var showInfo = BannerControl.CurrentSelectedCloudGameShow;
                    if (showInfo == null || string.IsNullOrEmpty(showInfo.sGameId))
                    {
                        Logging.Impl.Error("param error!");
                        return;
                    }

                    // Six fields are copied into a fresh GameShowInfo. This object is shared by
                    // the init message and the detail message in the callback.
                    var gameShowInfo = new GameShowInfo
                    {
                        sGame = showInfo.sGame,
                        sGameId = showInfo.sGameId,
                        sDesc = showInfo.sDesc,
                        sUri = showInfo.sUri,
                        iTrialType = showInfo.iTrialType,
                        iCodeRateType = showInfo.iCodeRateType,
                    };

                    // The init request is tagged TopBanner with an empty test IP. Its callback
                    // then posts ShowGameDetail with a GameInfo that carries only the show info.
                    UIDispatcher.Instance.PostMessage(new InitCurInfo
                    {
                        info = new GameInfo
                        {
                            eSourceFrom = SourceFrom.TopBanner,
                            tShowInfo = gameShowInfo,
                            sTestIp = "",
                        },
                        cb = obj =>
                        {
                            UIDispatcher.Instance.PostMessage(new ShowGameDetail
                            {
                                tGameInfo = new GameInfo { tShowInfo = gameShowInfo }
                            });
                        }
                    });
                });
            }
            catch
            {
                // ignored
            }
        }
    }
}
