/*
 * A singleton view model behind the game search UI. A SearchGame message, posted through the UI
 * dispatcher (HistoryClickCommand posts one too), triggers a hot-list refresh and a keyword
 * search. The search also updates the stored history and remembers the key for feedback reports.
 * Search, hot and history results each replace their whole bound collection instead of editing it
 * in place. Item commands send a click report, then either show a game's details or start it by
 * posting InitCurInfo with a callback. Network calls and message handling are asynchronous, and
 * failures are mostly logged or swallowed.
 */
using CP.MainFrame.Module.Game.Interface;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Module.Public.Settings;
using CP.MainFrame.Module.Public.ViewModel;
using CP.MainFrame.Remote;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Utility;
using ZENTERIX;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using ZenterixFX.NetService.Net;
using ZenterixFX.UILibrary.Helper;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;


namespace CP.MainFrame.Module.Hall.ViewModel
{
    public class SearchVM : ViewModelBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode builds the instance once, on first access
        /// to Instance, so the constructor's message registration also happens exactly once.
        /// </summary>
        private static readonly Lazy<SearchVM> LazyInstance = new Lazy<SearchVM>(() => new SearchVM());
        
        public static SearchVM Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }
        /// <summary>
        /// Height of the search drop-down, exposed for binding; Set raises the change notification.
        /// </summary>
        private double _popupHeight = 0;
        public double PopupHeight
        {
            get { return _popupHeight; }
            set
            {
                Set(nameof(PopupHeight), ref _popupHeight, value);
            }
        }

        /// <summary>
        /// 搜索框下拉自定义popup
        /// </summary>
        public Popup SearchPopup { get; set; }
        /// <summary>
        /// 当前搜索词
        /// </summary>
        private string sCurrentSearchKey;

        /// <summary>
        /// Row model for the hot and search result lists, separate from Game.Model.GameInfo, which
        /// is why the start code names that type in full. Search results fill cover, description,
        /// score, tags, screenshots and code rate; hot entries fill only name, id and iRank.
        /// </summary>
        public class GameInfo : ViewModelBase
        {
            private string _sGameID = "";
            private string _sGameName = "";
            private string _sCover = "";
            private string _sDesc = "";
            private int _codeRateType;
            private double _dScore;
            private int _iTrialType;
            private ObservableCollection<string> _tags;
            private ObservableCollection<string> _screenShots;
            /// <summary>
            /// Stays 0 for search results; only GetHeat assigns ranks, starting at 1.
            /// </summary>
            private int _iRank = 0;

            public int CodeRateType
            {
                get { return _codeRateType; }
                set
                {
                    Set(nameof(CodeRateType), ref _codeRateType, value);
                }
            }
            public string sGameID
            {
                get { return _sGameID; }
                set
                {
                    Set(nameof(sGameID), ref _sGameID, value);
                }
            }
            public string sGameName
            {
                get { return _sGameName; }
                set
                {
                    Set(nameof(sGameName), ref _sGameName, value);
                }
            }
            public string sCover
            {
                get { return _sCover; }
                set
                {
                    Set(nameof(sCover), ref _sCover, value);
                }
            }
            public string sDesc
            {
                get { return _sDesc; }
                set
                {
                    Set(nameof(sDesc), ref _sDesc, value);
                }
            }
            public double dScore
            {
                get { return _dScore; }
                set
                {
                    Set(nameof(dScore), ref _dScore, value);
                }
            }
            public int iTrialType
            {
                get { return _iTrialType; }
                set
                {
                    Set(nameof(iTrialType), ref _iTrialType, value);
                }
            }

            public ObservableCollection<string> tags
            {
                get { return _tags; }
                set
                {
                    Set(nameof(tags), ref _tags, value);
                }
            }

            public ObservableCollection<string> screenShots
            {
                get { return _screenShots; }
                set
                {
                    Set(nameof(screenShots), ref _screenShots, value);
                }
            }

            public int iRank
            {
                get { return _iRank; }
                set
                {
                    Set(nameof(iRank), ref _iRank, value);
                }
            }
        }
        /// <summary>
        /// 搜索历史
        /// </summary>
        private ObservableCollection<HistoryItem> _historyGameLst = new ObservableCollection<HistoryItem>();
        /// <summary>
        /// 热门搜索
        /// </summary>
        private ObservableCollection<GameInfo> _heatGameLst = new ObservableCollection<GameInfo>();
        /// <summary>
        /// 搜索匹配的游戏
        /// </summary>
        private ObservableCollection<GameInfo> _searchGameLst = new ObservableCollection<GameInfo>();

        public ObservableCollection<HistoryItem> HistoryGameLst
        {
            get { return _historyGameLst; }
            set
            {
                Set(nameof(HistoryGameLst), ref _historyGameLst, value);
            }
        }
        public ObservableCollection<GameInfo> HeatGameLst
        {
            get { return _heatGameLst; }
            set
            {
                Set(nameof(HeatGameLst), ref _heatGameLst, value);
            }
        }
        public ObservableCollection<GameInfo> SearchGameLst
        {
            get { return _searchGameLst; }
            set
            {
                Set(nameof(SearchGameLst), ref _searchGameLst, value);
            }
        }

        private DelegateCommand _clickTrialCommand;
        public DelegateCommand ClickTrialCommand
        {
            get
            {
                // The command is created lazily on first get and reused after that. The code rate
                // comes from a fresh base-info fetch rather than from the row's CodeRateType. Any
                // exception from the fetch or the post falls into the catch, which logs it, so the
                // click then does nothing.
                return _clickTrialCommand ?? (_clickTrialCommand = new DelegateCommand(async (o) =>
                {
                    try
                    {
                        if (!(o is GameInfo curItem))
                        {
                            return;
                        }
                        var gameBaseInfo = await CloudGameBaseInfoHelper.getCloudGameBaseInfo(curItem.sGameID);
                        // InitCurInfo carries the show info built from the row. Its callback
                        // starts the game from GameListVM.Instance._currGameInfo via ShallowCopy,
                        // not from its obj argument.
                        UIDispatcher.Instance.PostMessage(new InitCurInfo
                        {
                            info = new Game.Model.GameInfo
                            {
                                eSourceFrom = SourceFrom.Search,
                                tShowInfo = new GameShowInfo
                                {
                                    sGame = curItem.sGameName,
                                    sGameId = curItem.sGameID,
                                    iTrialType = curItem.iTrialType,
                                    sUri = curItem.sCover,
                                    iCodeRateType = gameBaseInfo.iCodeRateType
                                },
                                sTestIp = ""
                            },
                            cb = (obj) =>
                            {
                                Game.Service.Instance.StartGame(GameListVM.Instance._currGameInfo.ShallowCopy());
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        Logging.Impl.Exception(ex.Message);
                    }
                }));
            }
        }

        private DelegateCommand _clickStartCommand;
        public DelegateCommand ClickStartCommand
        {
            get
            {
                // The start-click report is sent before anything else, so it goes out even if a
                // later fetch fails. Trial type 0 starts from the row plus base info; any other
                // value loads the detail page and takes the name, id, trial type and code rate
                // from there.
                return _clickStartCommand ?? (_clickStartCommand = new DelegateCommand(async (o) =>
                {
                    try
                    {
                        if (!(o is GameInfo curItem))
                        {
                            return;
                        }
                        //开玩按钮点击数据上报
                        var reportItem = new QueueStartQPRC()
                        {
                            uid = $"{CenterInfo.Instance.UserId().lUid}",
                            game_id = curItem.sGameID,
                            game_name = curItem.sGameName,
                            game_platform = "PC",
                            platform = "pc",
                            queuestart_time = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"
                        };
                        // queuestart_time is the local clock formatted as year-month-day
                        // hours:minutes:seconds.
                        HiiseeReport.SendWithParams("usr/click/start-game/search", reportItem, "搜索页中点击游戏开玩用户数");


                        // Trial type 0 is the short path: only the code rate comes from the
                        // base-info fetch and the rest comes from the clicked row. Unlike
                        // ClickTrialCommand, no cover URI is set.
                        if (curItem.iTrialType == 0)
                        {
                            var gameBaseInfo = await CloudGameBaseInfoHelper.getCloudGameBaseInfo(curItem.sGameID);
                            UIDispatcher.Instance.PostMessage(new InitCurInfo
                            {
                                info = new Game.Model.GameInfo
                                {
                                    eSourceFrom = SourceFrom.Search,
                                    tShowInfo = new GameShowInfo
                                    {
                                        sGame = curItem.sGameName,
                                        sGameId = curItem.sGameID,
                                        iTrialType = curItem.iTrialType,
                                        iCodeRateType = gameBaseInfo.iCodeRateType
                                    },
                                    sTestIp = ""
                                },
                                cb = (obj) =>
                                {
                                    Game.Service.Instance.StartGame(GameListVM.Instance._currGameInfo.ShallowCopy());
                                }
                            });
                            // Returning here keeps the detail-page path below from also posting a
                            // second InitCurInfo.
                            return;
                        }
                        // default(ReqMode) selects the enum's zero member as the request mode. A
                        // null result or rsp throws on the next line, and the catch logs it.
                        var result = await cloudgameui.getCloudGameDetailPage(
                            new GetCloudGameDetailPageReq()
                            {
                                tId = CenterInfo.Instance.UserId(),
                                sGameId = curItem.sGameID
                            },
                            new TafReq { eReqMode = default(ReqMode) });
                        var detail = result.rsp.tGameInfo;
                        // The id passed on is the detail's sGamePackage, the same field that the
                        // search and hot lists map to sGameID.
                        UIDispatcher.Instance.PostMessage(new InitCurInfo
                        {
                            info = new Game.Model.GameInfo
                            {
                                eSourceFrom = SourceFrom.Search,
                                tShowInfo = new GameShowInfo
                                {
                                    sGame = detail.tBaseInfo.sGameName,
                                    sGameId = detail.tBaseInfo.sGamePackage,
                                    iTrialType = detail.tBaseInfo.iTrialType,
                                    iCodeRateType = detail.tBaseInfo.iCodeRateType
                                },
                                sTestIp = ""
                            },
                            cb = (obj) =>
                            {
                                Game.Service.Instance.StartGame(GameListVM.Instance._currGameInfo.ShallowCopy());
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        Logging.Impl.Exception(ex.Message);
                    }

                }));
            }
        }

        private DelegateCommand _clickSearchItem;
        public DelegateCommand ClickSearchItem
        {
            get
            {
                return _clickSearchItem ?? (_clickSearchItem = new DelegateCommand((o) =>
                {

                    try
                    {
                        if (!(o is GameInfo curItem))
                        {
                            return;
                        }

                        // The click is logged and reported before the detail lookup.
                        // _showGameDetailPage is async void, so this command returns before the
                        // details arrive, and this catch does not see failures that happen after
                        // the lookup's await.
                        Logging.Impl.Info("click search game item ==>" + curItem.sGameID);

                        var reportItem = new QueueStartQPRC()
                        {
                            uid = $"{CenterInfo.Instance.UserId().lUid}",
                            game_id = curItem.sGameID,
                            game_name = curItem.sGameName,
                            game_platform = "PC",
                            platform ="pc",
                            queuestart_time = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"
                        };
                        HiiseeReport.SendWithParams("usr/click/game/search", reportItem, "搜索页中点击游戏用户数");
                        _showGameDetailPage(curItem.sGameID);
                    }
                    catch (Exception ex)
                    {
                        Logging.Impl.Exception(ex.Message);
                    }
                }));
            }
        }

        private DelegateCommand _historyClickCommand;
        public DelegateCommand HistoryClickCommand
        {
            get
            {
                return _historyClickCommand ?? (_historyClickCommand = new DelegateCommand((o) =>
                {
                    try
                    {
                        // An argument that is not a HistoryItem skips the search and the report,
                        // but the popup is still closed below.
                        if (o is HistoryItem curItem)
                        {
                            // This SearchGame is handled by the constructor's registration, which
                            // runs the search again and passes the key to UpdateHistory.
                            UIDispatcher.Instance.PostMessage(new SearchGame { sKey = curItem.SearchKey });
                            UIDispatcher.Instance.PostMessage(new ClickHistoryItem { sKey = curItem.SearchKey });
                            var reportItem = new ReportOnlyUidRC()
                            {
                                uid = $"{CenterInfo.Instance.UserId().lUid}"
                            };
                            HiiseeReport.SendWithParams("usr/click/history/search", reportItem, "搜索历史点击用户数");
                        }
                        UIDispatcher.Instance.PostMessage(new CloseSearchPopup());
                    }
                    catch (Exception ex)
                    {
                        Logging.Impl.Exception(ex.Message);
                    }
                }));
            }
        }

        private DelegateCommand _heatGameClickCommand;
        public DelegateCommand HeatGameClickCommand
        {
            get
            {
                return _heatGameClickCommand ?? (_heatGameClickCommand = new DelegateCommand((o) =>
                {
                    try
                    {
                        if (!(o is GameInfo game))
                        {
                            return;
                        }
                        // The popup is closed before the detail fetch starts, and the report below
                        // is sent without waiting for the details.
                        UIDispatcher.Instance.PostMessage(new CloseSearchPopup());
                        _showGameDetailPage(game.sGameID);
                        //热门搜索中点击埋点
                        var reportItem = new ReportPopularSearch()
                        {
                            uid = $"{CenterInfo.Instance.UserId().lUid}",
                            game_id = game.sGameID,
                            game_name = game.sGameName,
                            game_platform = "PC",
                            platform = "PC"
                        };
                        HiiseeReport.SendWithParams("usr/click/popular/search", reportItem, "热门搜索点击用户数");
                    }
                    catch (Exception ex)
                    {
                        // Errors here go to the console, not to the logger used by the other
                        // commands.
                        Console.WriteLine(ex);
                    }
                }));
            }
        }

        private DelegateCommand _clickSearchFeedback;
        public DelegateCommand ClickSearchFeedback
        {
            get
            {
                return _clickSearchFeedback ?? (_clickSearchFeedback = new DelegateCommand((o) =>
                {
                    try
                    {
                        // content is the key stored by the last _getSearchLst call; it is null if
                        // no search has run since the singleton was created.
                        var reportItem = new SearchFeedbackRC
                        {
                            uid = $"{CenterInfo.Instance.UserId().lUid}",
                            content = sCurrentSearchKey
                        };
                        HiiseeReport.SendWithParams("usr/click/feedback/search", reportItem, "搜索页中点击空白反馈用户数");
                        // Owning the window by the main window keeps the feedback popup above it.
                        // ShowDialog blocks this command until the modal window closes.
                        var window = new SearchFeedbackPopup
                        {
                            Owner = Application.Current.MainWindow
                        };
                        window.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        Logging.Impl.Exception(ex.Message);
                    }
                }));
            }
        }

        private SearchVM()
        {
            // The handler is keyed by SearchGame's full type name and is registered once, because
            // the constructor runs only through the Lazy instance.
            UIDispatcher.Instance.Register(typeof(SearchGame).ToString(), async obj =>
            {
                try
                {
                    if (!(obj is SearchGame game))
                    {
                        return;
                    }
                    // A null or empty key shows an alert and skips the search. A whitespace-only
                    // key passes this check.
                    if (string.IsNullOrEmpty(game.sKey))
                    {
                        AlertPopupHelper.Raw.Content("搜索词不能为空").Ok("确定").Show();
                        return;
                    }
                    // GetHeat is async void, so it returns at its first await and finishes later
                    // on its own. The search is awaited, so HasResult reads SearchGameLst as this
                    // search left it.
                    GetHeat();
                    await _getSearchLst(game.sKey);
                    UIDispatcher.Instance.PostMessage(new JumpToSearchPage
                    {
                        HasResult = SearchGameLst.Any()
                    });
                }
                catch (Exception ex)
                {
                    Logging.Impl.Exception(ex.Message);
                }
            });
        }

        internal void DeleteHistory()
        {
            // HistoryGameLst is bound to the view, so it is cleared on the UI thread. Off that
            // thread the clear is queued asynchronously, and DeleteHistory returns before it
            // happens. Both the in-memory list and the stored history are cleared.
            if (Application.Current.CheckAccess())
            {
                HistoryGameLst.Clear();
                LocalSearchHistory.Instance.ClearHistory();
            }
            else
            {
                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    HistoryGameLst.Clear();
                    LocalSearchHistory.Instance.ClearHistory();
                });
            }
        }

        internal async void GetHeat()
        {
            try
            {
                // A null result or null rsp is logged and leaves the previous HeatGameLst in place.
                var result = await cloudgameui.getHotSearchCloudGame(new GetHotSearchCloudGameReq { tId = CenterInfo.Instance.UserId() });
                if (result == null)
                {
                    Logging.Impl.Error("interface result is null!");
                    return;
                }
                if (result.rsp == null)
                {
                    Logging.Impl.Error("response is null.");
                    return;
                }
                var list = result.rsp.vHotGame;
                // iRank is captured by the Select lambda and incremented once per item as the new
                // collection enumerates the query. Nulls are filtered out first, so ranks have no
                // gaps. Example: hot list [A, null, B] gives A rank 1 and B rank 2.
                int iRank = 1;
                HeatGameLst = new ObservableCollection<GameInfo>(list.Where(item => { return item != null; })
                    .Select(item => new GameInfo()
                    {
                        sGameName = item.sGameName,
                        sGameID = item.sGamePackage,
                        iRank = iRank++
                    }));
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
        }

        internal void LoadSearchHistory()
        {
            // Replaces the bound collection with the one getHistory returns, so the view rebinds
            // to the stored history.
            HistoryGameLst = LocalSearchHistory.Instance.getHistory();
        }

        /// <summary>
        /// Fetches base info and posts InitCurInfo with the current source set to Search. The
        /// callback then posts ShowGameDetail with the same show fields but no eSourceFrom. Details
        /// therefore open only when the InitCurInfo handler invokes that callback.
        /// </summary>
        private async void _showGameDetailPage(string sGameID)
        {
            try
            {
                var info = await CloudGameBaseInfoHelper.getCloudGameBaseInfo(sGameID);
                UIDispatcher.Instance.PostMessage(new InitCurInfo
                {
                    info = new Game.Model.GameInfo
                    {
                        eSourceFrom = SourceFrom.Search,
                        tShowInfo = new GameShowInfo
                        {
                            sUri = info.sWebPic,
                            iMouseType = info.iMouseType,
                            sDesc = info.sDesc,
                            sGame = info.sGameName,
                            sGameId = info.sGamePackage,
                            iTrialType = info.iTrialType,
                            iCodeRateType = info.iCodeRateType
                        },
                        sTestIp = ""
                    },
                    cb = (obj) =>
                    {
                        UIDispatcher.Instance.PostMessage(new ShowGameDetail()
                        {
                            tGameInfo = new Game.Model.GameInfo
                            {
                                tShowInfo = new GameShowInfo
                                {
                                    sUri = info.sWebPic,
                                    iMouseType = info.iMouseType,
                                    sDesc = info.sDesc,
                                    sGame = info.sGameName,
                                    sGameId = info.sGamePackage,
                                    iTrialType = info.iTrialType,
                                    iCodeRateType = info.iCodeRateType
                                }
                            }
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
        }

        private async Task _getSearchLst(string key)
        {
            try
            {
                // The key is stored and the history updated before the request, so both change
                // even if the search fails or returns null.
                sCurrentSearchKey = key;
                HistoryGameLst = LocalSearchHistory.Instance.UpdateHistory(key);
                var result = await cloudgameui.searchCloudGameInfo(
                    new SearchCloudGameReq()
                    {
                        tId = CenterInfo.Instance.UserId(),
                        sKeyword = key
                    });
                // A null result is logged and leaves the previous SearchGameLst in place.
                if (result == null)
                {
                    Logging.Impl.Error("rsp is null!");

                    return;
                }
                // The answer to a key that a later search has replaced is dropped.
                if (key != sCurrentSearchKey)
                {
                    return;
                }
                // Null entries are dropped. Each remaining entry's tGameInfo is mapped with
                // sGamePackage as the id and sEvaluation as the description, and tags and
                // screenshots are copied into new collections of new strings.
                var list = result.rsp.vGameInfo;
                SearchGameLst = new ObservableCollection<GameInfo>(list.Where(item =>
                    {
                        return item != null;
                    })
                    .Select(item => new GameInfo()
                    {
                        sCover = item.tGameInfo.sWebPic,
                        screenShots = new ObservableCollection<string>(item.tGameInfo.vPreviewInfo.Select(
                            pics =>
                            {
                                return new string(pics.sPicUrl);
                            }
                            )),
                        sGameID = item.tGameInfo.sGamePackage,
                        sDesc = item.tGameInfo.sEvaluation,
                        sGameName = item.tGameInfo.sGameName,
                        dScore = item.tGameInfo.dIGNScore,
                        iTrialType = item.tGameInfo.iTrialType,
                        tags = new ObservableCollection<string>(item.tGameInfo.vGameLabel.Select(tag =>
                            {
                                return new string(tag);
                            }
                        )),
                        CodeRateType = item.tGameInfo.iCodeRateType
                    }));
            }
            catch (Exception ex)
            {
                // Catching here also covers exceptions after the await, which would otherwise
                // end the awaiting SearchGame handler before it posts the jump.
                Logging.Impl.Exception(ex.Message);
            }
        }
    }
}
