/*
 * Single lazily created view model behind the hall's game list and game detail page. ReqGameList
 * walks the cloud game list page by page: page 0 replaces vGameItems, later pages are appended on
 * the UI thread, and it keeps going while the server sets iHasMore. Selecting a game, or an
 * InitCurInfo message, runs _initCurInfo, which makes that game _currGameInfo and, for trial
 * games, fetches the remaining trial time and the full version's info. The trial and start
 * commands and RequeueRequest messages then go through _intoTrial and _intoZ to Game.Service, so
 * they act on whatever _initCurInfo last stored.
 */
using ZENTERIX;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Hall.View;
using CP.MainFrame.Module.Public.Model;
using static CP.MainFrame.Module.Public.TrialNoteWindow;
using CP.MainFrame.Remote;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using ZenterixFX.UILibrary.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using CP.MsgMgr;
using CP.MsgMgr.Utility;
using ZenterixFX.NetService.Net;
using System.Threading.Tasks;
using System.Linq;
using System.Timers;
using CP.MainFrame.Module.Game;

namespace CP.MainFrame.Module.Hall.ViewModel
{
    // 游戏列表
    internal class GameListVM : ViewModelBase
    {
        //使用As Is设计：提供Lazy初始化单例实例。
        // 在第一次访问Instance属性前，是不会分配内存的。
        //这比显式地使用静态构造函数（后者会始终分配内存）的开销更小。
        //另外，在恰好第一次访问发生时才会被初始化。
        // 选择LazyThreadSafetyMode.ExecutionAndPublication是因为这是默认的线程安全模式。
        // 使用ExecutionAndPublication，只有一个线程会成功执行实例构造函数并将数据发布到所有线程。
        // 所有其他线程都将获得新实例的值。
        // 另一个实现ExecutionAndPublication仅允许第一个线程分配其自己的实例值。
        private static readonly Lazy<GameListVM> LazyInstance = new Lazy<GameListVM>(() => new GameListVM());

        /// <summary>
        /// Built on the first read through LazyInstance; the private constructor registers the
        /// UIDispatcher handlers exactly once for this instance.
        /// </summary>
        public static GameListVM Instance { get { return LazyInstance.Value; } }

        #region 游戏item列表属性
        private ObservableCollection<GameShowInfo> _vGameItems =
            new ObservableCollection<GameShowInfo>();

        public ObservableCollection<GameShowInfo> vGameItems
        {
            get { return _vGameItems; }
            set
            {
                Set(nameof(vGameItems), ref _vGameItems, value);
            }
        }

        private string _sGameName = "游戏名称";
        public string sGameName
        {
            get { return _sGameName; }
            set
            {
                Set(nameof(sGameName), ref _sGameName, value);
            }
        }

        private string _sUri = "";
        public string sUri
        {
            get { return _sUri; }
            set
            {
                Set(nameof(sUri), ref _sUri, value);
            }
        }

        private int _iRemainSec;
        public int iRemainSec
        {
            get { return _iRemainSec; }
            set
            {
                Set(nameof(iRemainSec), ref _iRemainSec, value);
                // Whole minutes come from integer division, so 125 seconds gives 2 and 59 gives 0.
                this.iRemainMin = this.iRemainSec / 60;//分钟
                _currGameInfo.tTrialInfo.iTrialTime = this.iRemainSec;//更新 curInfo 会影响试玩中的剩余时间
            }
        }
        private int _iRemainMin;
        public int iRemainMin
        {
            get { return _iRemainMin; }
            set
            {
                Set(nameof(iRemainMin), ref _iRemainMin, value);
            }
        }

        /// <summary>
        /// Copied from the selected game by _initCurInfo; 0 sends _intoZ down the plain start path,
        /// and _intoTrial shows the used-up notice only when the value is 1.
        /// </summary>
        private int _iTrialType;
        public int iTrialType
        {
            get { return _iTrialType; }
            set
            {
                Set(nameof(iTrialType), ref _iTrialType, value);
            }
        }
        #endregion

        #region Command

        private DelegateCommand _clickTrialCommand;
        public DelegateCommand ClickTrialCommand
        {
            get
            {
                // Built once on first get; runs the trial path and then reports a details-page
                // start click with trial_tag 1, and because _intoTrial swallows its own failures
                // the report is still sent when starting fails.
                return _clickTrialCommand ?? (_clickTrialCommand = new DelegateCommand(o =>
                {
                    // GameDetail页面点击试玩  PlayClick
                    try
                    {
                        _intoTrial();

                        //上报开始游戏用户点击次数
                        HiiseeReport.SendWithParams("usr/click/start-game/details",
                            new ReportStartGameClick()
                            {
                                uid = string.Format("{0}", CenterInfo.Instance.UserId().lUid),
                                game_id = _currGameInfo.tShowInfo.sGameId,
                                game_name = _currGameInfo.tShowInfo.sGame,
                                game_platform = "PC",
                                platform = "PC",
                                trial_tag = "1"
                            }, "游戏详情页点击开玩用户数");
                    }
                    catch { }
                }));
            }
        }
        

        private DelegateCommand _clickStartCommand;
        public DelegateCommand ClickStartCommand
        {
            get
            {
                // Same as the trial command but runs _intoZ and reports trial_tag 0; an exception
                // while building or sending the report is discarded.
                return _clickStartCommand ?? (_clickStartCommand = new DelegateCommand(o =>
                {
                    // GameDetail页面点击开始玩游戏 StartClick
                    try
                    {
                        _intoZ();

                        //上报开始游戏用户点击次数 
                        HiiseeReport.SendWithParams("usr/click/start-game/details",
                            new ReportStartGameClick()
                            {
                                uid = string.Format("{0}", CenterInfo.Instance.UserId().lUid),
                                game_id = _currGameInfo.tShowInfo.sGameId,
                                game_name = _currGameInfo.tShowInfo.sGame,
                                game_platform = "PC",
                                platform = "PC",
                                trial_tag = "0"
                            }, "游戏详情页点击开玩用户数");
                    }
                    catch { }
                }));
            }
        }

        #endregion
        /// <summary>
        /// The game shown on the detail page; _initCurInfo replaces it, and the start paths hand
        /// Game.Service either a shallow copy or a new GameInfo built from its trial info.
        /// </summary>
        public GameInfo _currGameInfo = new GameInfo();
        private GameListVM()
        {
            UIDispatcher.Instance.Register(typeof(ZENTERIX.GetCloudGameDetailPageRsp).ToString(), (object rsp) =>
             {
                 var result = rsp as ZENTERIX.GetCloudGameDetailPageRsp;
                 if (result is not null)
                 {
                     // Exactly one trial entry supplies the remaining seconds; zero entries or
                     // several entries reset the time to 0.
                     if (1 == result.vTrialGameInfo.Count)//返回试用剩余时间
                     {
                         this.iRemainSec = result.vTrialGameInfo[0].iRemainTime;
                     }
                     else
                         this.iRemainSec = 0;
                 }
             },
             null);

            //重排上报
            UIDispatcher.Instance.Register(typeof(RequeueRequest).ToString(), (object rsp) =>
            {
                try
                {
                    var request = rsp as RequeueRequest;
                    if (request is not null)
                    {
                        // The request's own trial type picks the path, but both paths start
                        // _currGameInfo, not the game carried in the request.
                        if (request.tGameShowInfo.iTrialType != 0)
                        {
                            _intoTrial();
                        }
                        else
                        {
                            _intoZ();
                        }
                    }
                }
                catch
                {

                }
            }, null);

            // request InitCurInfo (from window_open message)
            UIDispatcher.Instance.Register(typeof(InitCurInfo).ToString(), (object rsp) =>
            {
                try
                {
                    var result = rsp as InitCurInfo;
                    if (result is not null)
                    {
                        // Runs on the thread pool because _initCurInfo awaits a server request;
                        // the sender's callback is invoked on the UI thread only on success, and a
                        // failure leaves just a log entry.
                        Task.Run(async () =>
                        {
                            bool bRet = await _initCurInfo(result.info);
                            if (bRet)
                            {
                                DispatcherHelper.InvokeOnUIAsync(() => result.cb?.Invoke(new object()));
                            }
                            else
                            {
                                Logging.Impl.Error("InitCurInfo Error!");
                            }
                        });
                    }
                }
                catch
                {
                }
            }, null);
        }

        /// <summary>
        /// 请求游戏列表
        /// </summary>
        /// <param name="iPage"></param>
        public async void ReqGameList(int iPage)
        {
            try
            {
                Logging.Impl.Info($"Getting game list => this page:{iPage}");
                FuncResult<GetCloudGameBaseInfoRsp> result = await cloudgameui.getCloudGameInfoAsync(
                    new GetCloudGameBaseInfoReq()
                    {
                        tId = CenterInfo.Instance.UserId(),
                        iPage = iPage,
                    },
                    null);
                if (0 == result.iSuccess)
                {
                    if (result.rsp != null)
                    {
                        {
                            List<GameShowInfo> vTemp = new List<GameShowInfo>();
                            // Null entries are dropped; sCornerDesc takes the text of the first
                            // corner mark, or an empty string when the list is null or empty.
                            var games = result.rsp.vCloudGame
                                .Where((item) => item is not null)
                                .Select((item) => new GameShowInfo
                                {
                                    sGame = item.sGameName,
                                    sDesc = item.sDesc,
                                    sUri = item.sWebPic,
                                    sGameId = item.sGamePackage,
                                    iMouseType = item.iMouseType,
                                    iGameType = item.iGameType,
                                    sCornerDesc = (item.vCornerMark != null && item.vCornerMark.Count > 0) ? item.vCornerMark[0].sDesc : "",
                                    iTrialType = item.iTrialType,
                                    iCodeRateType = item.iCodeRateType,
                                });
                            
                            foreach (var game in games)
                            {
                                vTemp.Add(game);
                            }

                            // Page 0 starts a fresh list by replacing the collection; later pages
                            // are added through DispatcherHelper on the UI thread, where the bound
                            // collection is updated.
                            if (iPage == 0)
                            {
                                vGameItems = new ObservableCollection<GameShowInfo>(vTemp);
                            }
                            else
                            {
                                DispatcherHelper.InvokeOnUIAsync(() =>
                                {
                                    foreach (var item in vTemp)
                                    {
                                        this.vGameItems.Add(item);
                                    }
                                });
                            }

                        }
                        // Fetches the next page while iHasMore is 1, so a three-page list arrives
                        // through calls with pages 0, 1 and 2 in turn.
                        if (1 == result.rsp.iHasMore)
                        {
                            this.ReqGameList(iPage + 1);
                        }
                    }
                }
                else if (m_retryGameTimer == null)
                {
                    // Only one retry waits at a time: while m_retryGameTimer is set, further
                    // failures schedule nothing. The handler clears the field before asking for
                    // the same page again after 2000 ms, and retries go on for as long as failures
                    // repeat.
                    Logging.Impl.Info($"Retrying game list => this page:{iPage}");
                    m_retryGameTimer = new Timer(2000);
                    m_retryGameTimer.AutoReset = false;
                    m_retryGameTimer.Elapsed += (s, e) =>
                    {
                        try
                        {
                            m_retryGameTimer.Stop();
                            m_retryGameTimer = null;
                            this.ReqGameList(iPage);
                        }
                        catch
                        {
                        }
                    };
                    m_retryGameTimer.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Non-null only while a ReqGameList retry is waiting to fire.
        /// </summary>
        Timer m_retryGameTimer = null;
        private DelegateCommand _gameItemClickedCommand;
        public DelegateCommand GameItemClickedCommand
        {
            get
            {
                return _gameItemClickedCommand ?? (_gameItemClickedCommand = new DelegateCommand(o =>
                {
                    // HallWindow
                    var showInfo = o as GameShowInfo;
                    // Only a GameShowInfo parameter is handled; a ShowGameDetail with a shallow
                    // copy of the loaded game is posted only after _initCurInfo succeeds.
                    if (showInfo != null)
                    {
                        Task.Run(async () =>
                        {
                            bool bOk = await _initCurInfo(new GameInfo
                            {
                                sTestIp = "",
                                eSourceFrom = SourceFrom.GameList,
                                tShowInfo = showInfo,
                            });
                            if (bOk)
                            {
                                UIDispatcher.Instance.PostMessage(new ShowGameDetail { tGameInfo = this._currGameInfo.ShallowCopy() });
                            }
                            else
                            {
                                Logging.Impl.Error($"Can not jump to detail page!");
                            }
                        });
                    }
                }));
            }
        }

        /// <summary>
        /// Starts the full game: a shallow copy of the current game when it is not a trial,
        /// otherwise a new GameInfo built from the full-version info that _initCurInfo stored in
        /// tTrialInfo.zGameInfo.
        /// </summary>
        private void _intoZ()
        {
            try
            {
                if (this.iTrialType == 0)
                {
                    if (_currGameInfo != null)
                    {
                        Game.Service.Instance.StartGame(this._currGameInfo.ShallowCopy());
                    }
                }
                else
                {
                    // 试玩
                    var new_info = new GameInfo
                    {
                        tShowInfo = this._currGameInfo.tTrialInfo.zGameInfo.tShowInfo,
                        eSourceFrom = this._currGameInfo.tTrialInfo.zGameInfo.eSourceFrom,
                        sTestIp = this._currGameInfo.tTrialInfo.zGameInfo.sTestIp
                    };
                    Game.Service.Instance.StartGame(new_info);
                }
            }
            catch { }

        }

        private void _intoTrial()
        {
            try
            {
                // A type-1 trial with no seconds left gets a TrialNoteInfo posted from the UI
                // thread, and its lower button starts the full version; any other case, including
                // non-trial games, starts a shallow copy of the current game.
                if (1 == this.iTrialType && this.iRemainSec == 0)
                {
                    DispatcherHelper.InvokeOnUIAsync(() => {
                        var info = new TrialNoteInfo()
                        {
                            sGameUri = this._currGameInfo.tShowInfo.sUri,
                            sGameName = this._currGameInfo.tShowInfo.sGame,
                            sLowerBtnTxt = "打开正式版",
                            
                            sContentTxt = "试用时间已经用完",
                            sLowerBtnTag = "OpenZ",
                            bShowCloseBtn = true,
                            sSteamUri = this._currGameInfo.tTrialInfo.sTrialGuideAction,
                            owner = Application.Current.MainWindow,
                            actLowerBtn = new Action<object>((object obj)=> {
                                var new_info = new GameInfo
                                {
                                    tShowInfo = this._currGameInfo.tTrialInfo.zGameInfo.tShowInfo,
                                    eSourceFrom = this._currGameInfo.tTrialInfo.zGameInfo.eSourceFrom,
                                    sTestIp = this._currGameInfo.tTrialInfo.zGameInfo.sTestIp
                                };
                                Game.Service.Instance.StartGame(new_info);
                            })
                        };
                        UIDispatcher.Instance.PostMessage(info);
                    });
                }
                else
                {
                    Game.Service.Instance.StartGame(this._currGameInfo.ShallowCopy());
                }
            }
            catch { }
        }

        /// <summary>
        /// Makes info the current game and copies its name, picture and trial type into the bound
        /// properties before the first await. Non-trial games return true without a request; trial
        /// games fetch the detail page and fill tTrialInfo.
        /// </summary>
        private async Task<bool> _initCurInfo(GameInfo info)
        {
            GameShowInfo gameShowInfo = info.tShowInfo;
            this.sGameName = gameShowInfo.sGame;
            this.sUri = gameShowInfo.sUri;
            this.iTrialType = gameShowInfo.iTrialType;
            _currGameInfo = info;

            // 请求 游戏信息
            if (iTrialType != 0)
            {
                var result = await cloudgameui.getCloudGameDetailPage(
                    new GetCloudGameDetailPageReq()
                    {
                        tId = CenterInfo.Instance.UserId(),
                        sGameId = this._currGameInfo.tShowInfo.sGameId,
                    },
                    new TafReq()
                    {
                        eReqMode = ReqMode.Sync
                    });
                // If another call replaced _currGameInfo while the request was pending, this reply
                // belongs to an older selection and is dropped, so it cannot overwrite the newer
                // game.
                if (this._currGameInfo != info)
                {
                    return false;//已切换到其他游戏
                }

                // A missing reply and an empty trial list both return false, so the caller opens
                // no detail page and fires no InitCurInfo callback.
                if (result == null || result.rsp == null)
                {
                    Logging.Impl.Info("InitCurInfo error: rsp is null");
                    return false;
                }
                Logging.Impl.Info($"Trial game info count:{result.rsp.vTrialGameInfo.Count}");
                if (result.rsp.vTrialGameInfo.Count == 0)
                {
                    Logging.Impl.Info("InitCurInfo error: vTrialGameInfo count==0");
                    return false;
                }
                Logging.Impl.Info($"Trial game remain time:{result.rsp.vTrialGameInfo[0].iRemainTime} uri:{result.rsp.vTrialGameInfo[0].sTrialGuideAction}");
                var baseInfo = result.rsp.tGameInfo.tBaseInfo;
                // Only the first trial entry is used; the base info from tGameInfo becomes the
                // full version in zGameInfo, which keeps the source and test IP of the selection.
                var trialInfo = result.rsp.vTrialGameInfo[0];
                this.iRemainSec = trialInfo.iRemainTime;
                this._currGameInfo.tTrialInfo = new TrialInfo
                {
                    iTrialTime = trialInfo.iRemainTime,
                    sTrialGuideAction = trialInfo.sTrialGuideAction,
                    zGameInfo = new GameInfoZ
                    {
                        eSourceFrom = this._currGameInfo.eSourceFrom,
                        sTestIp = this._currGameInfo.sTestIp,
                        tShowInfo = new GameShowInfo
                        {
                            sGame = baseInfo.sGameName,
                            sDesc = baseInfo.sDesc,
                            sUri = baseInfo.sWebPic,
                            sGameId = baseInfo.sGamePackage,
                            iMouseType = baseInfo.iMouseType,
                            iGameType = baseInfo.iGameType,
                            sCornerDesc = (
                               baseInfo.vCornerMark != null
                               && baseInfo.vCornerMark.Count > 0
                               )
                                   ? baseInfo.vCornerMark[0].sDesc
                                   : "",
                            iTrialType = baseInfo.iTrialType,
                        }
                    }
                };
            }

            // Also reached directly by non-trial games, which need no detail request.
            return true;
        }
    }

}
