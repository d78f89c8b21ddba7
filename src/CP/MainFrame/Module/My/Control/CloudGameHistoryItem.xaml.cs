/*
 * Handles clicks on one entry of the cloud-game history list. Both handlers read a
 * ZENTERIX.CloudGameBaseInfo from the clicked element and copy its fields into a GameShowInfo.
 * Each then posts an InitCurInfo message marked with SourceFrom.History and passes a callback. In
 * that callback, the button handler starts the game and the grid handler posts a ShowGameDetail
 * message. If the sender or its data is not the expected type, the click does nothing.
 */
using CP.MainFrame.Module.Game;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.Public.Model;
using CP.MsgMgr.Model;
using ZenterixFX.Dispatcher;
using ZenterixFX.UILibrary.Helper;
using ZenterixFX.UILibrary.UI;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace CP.MainFrame.Module.My.Control
{
    /// <summary>
    /// CloudGameHistoryItem.xaml 的交互逻辑
    /// </summary>
    public partial class CloudGameHistoryItem : UserControl
    {
        public CloudGameHistoryItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the game record from the button's Tag. The callback does not use the showInfo
        /// built here. It starts a shallow copy of whatever GameListVM.Instance._currGameInfo holds
        /// when the callback runs.
        /// </summary>
        private void OnClickEnterHistoryGame(object sender, RoutedEventArgs e)
        {
            TextButton btn = (sender as TextButton);
            if(btn != null)
            {
                ZENTERIX.CloudGameBaseInfo info = btn.Tag as ZENTERIX.CloudGameBaseInfo;
                if(info != null)
                {
                    // The game package name goes into sGameId; the other fields copy across under
                    // matching meanings.
                    var showInfo = new GameShowInfo()
                    {
                        sUri = info.sWebPic,
                        iMouseType = info.iMouseType,
                        sDesc = info.sDesc,
                        sGame = info.sGameName,
                        sGameId = info.sGamePackage,
                        iTrialType = info.iTrialType,
                        iCodeRateType = info.iCodeRateType
                    };
                    // sTestIp is set to an empty string rather than left null.
                    UIDispatcher.Instance.PostMessage(new InitCurInfo()
                    {
                        info = new GameInfo()
                        {
                            eSourceFrom = SourceFrom.History,
                            tShowInfo = showInfo,
                            sTestIp = "",
                        },
                        cb = (obj) =>
                        {
                            Game.Service.Instance.StartGame(GameListVM.Instance._currGameInfo.ShallowCopy());
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Takes the game record from the Grid's DataContext, which is the bound list item, rather
        /// than from a Tag.
        /// </summary>
        private void OnHistoryDetailClick(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            if(grid != null)
            {
                ZENTERIX.CloudGameBaseInfo info = grid.DataContext as ZENTERIX.CloudGameBaseInfo;
                if (info != null)
                {
                    var showInfo = new GameShowInfo()
                    {
                        sUri = info.sWebPic,
                        iMouseType = info.iMouseType,
                        sDesc = info.sDesc,
                        sGame = info.sGameName,
                        sGameId = info.sGamePackage,
                        iTrialType = info.iTrialType,
                        iCodeRateType = info.iCodeRateType
                    };
                    UIDispatcher.Instance.PostMessage(new InitCurInfo()
                    {
                        info = new GameInfo()
                        {
                            eSourceFrom = SourceFrom.History,
                            tShowInfo = showInfo,
                            sTestIp = "",
                        },
                        cb = (obj) =>
                        {
                            // The detail message carries a fresh GameInfo with only tShowInfo set,
                            // so eSourceFrom keeps its default value there.
                            UIDispatcher.Instance.PostMessage(new ShowGameDetail()
                            {
                                tGameInfo = new GameInfo()
                                {
                                    tShowInfo = showInfo,
                                }
                            });
                        }
                    });
                }
            }
        }

    }
}
