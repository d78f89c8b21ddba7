/*
 * Drives the start and resume of a cloud game for the logged-in user and keeps at most one game
 * instance alive at a time. A fresh start reports the click and tries to pick up a queue entry or
 * running game the server still holds. If there is neither, it checks remaining play time, then
 * builds a game instance and queues it. Resume attempts come from the GUID-ready message, an
 * explicit check and the first login success, and each asks the server for a queue entry first and
 * a running game second. The shared static instance field is filled only through CreateGameInst
 * and cleared by the instance's own end event, after which GameEnd fires.
 */
using ZenterixFX.NetService.Net;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Remote;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using CP.MsgMgr.Utility;
using CP.MainFrame.Module.Public.Model;
using System;
using System.Threading.Tasks;
using ZenterixFX.Log;
using ZenterixFX.Dispatcher;
using System.Windows;

namespace CP.MainFrame.Module.Game
{
    internal class Service
    {
        internal static Service Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }

        /// <summary>
        /// Raised after the running instance ends and the shared instance field has been cleared,
        /// so handlers can already start another game.
        /// </summary>
        public Action GameEnd { get; set; }

        private static readonly object _gameInstLock = new object();

        /// <summary>
        /// The one live game; volatile so the unlocked null checks see writes made on other
        /// threads, while creation itself is guarded by _gameInstLock.
        /// </summary>
        private static volatile GameInst _gameInst = null;

        /// <summary>
        /// Keeps the login-success path to a single resume attempt; cleared once either that path
        /// or CheckResumeGame has tried to resume.
        /// </summary>
        private bool _bFirst = true;

        private static readonly Lazy<Service> LazyInstance = new Lazy<Service>(() => new Service());

        #region 外部API

        /// <summary>
        /// Sets up input handling on the UI thread and hooks app shutdown to undo it there.
        /// </summary>
        private Service()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                InputWrapper.InputWrapper_Init();
            });
            MsgServer.Instance.AppEndEvent += () =>
            {
                DispatcherHelper.InvokeOnUI(() =>
                {
                    InputWrapper.InputWrapper_UnInit();
                });
            };
            // Once the GUID is ready, a logged-in user with no live game gets a fresh lifespan
            // session id and a resume attempt; a found queue entry stops the search before the
            // running-game lookup.
            ThDispatcher.Current.Register(typeof(MsgMgr.Model.GuidInited).ToString(), async (obj) =>
            {
                if (_gameInst == null && CenterInfo.Instance.UserInfo.bLogined)
                {
                    GameLifespanEvent.sSessionId = Guid.NewGuid().ToString();
                    if (await ResumeQueue())
                    {
                        Logging.Impl.Info("resume queue.");
                    }
                    else if (await ResumeGame())
                    {
                        Logging.Impl.Info("resume game.");
                    }
                }
            }, null);
        }

        //恢复上次退出的游戏
        internal async void CheckResumeGame()
        {
            // When logged out, resuming is deferred to the first login success; when logged in but
            // a game already exists, nothing happens and _bFirst is left unchanged.
            if (CenterInfo.Instance.UserInfo.bLogined)
            {
                if (_gameInst == null)
                {
                    // Clearing the flag here stops a later login event from resuming a second
                    // time.
                    _bFirst = false;
                    GameLifespanEvent.sSessionId = Guid.NewGuid().ToString();
                    if (await ResumeQueue())
                    {
                        Logging.Impl.Info("resume queue.");
                    }
                    else if (await ResumeGame())
                    {
                        Logging.Impl.Info("resume game.");
                    }
                }
            }
            else
            {
                // Each call made while logged out adds another subscription; the _bFirst check in
                // the handler keeps extra deliveries from resuming again.
                LoginImpl.Instance.EventLoginSuccess += _onLoginSuccess;
            }
        }

        private async void _onLoginSuccess(long uid)
        {
            // Skips when a game already exists or a resume was already tried, so repeated login
            // events lead to at most one resume.
            if (_gameInst != null)
            {
                return;
            }
            if (!_bFirst)
            {
                return;
            }

            _bFirst = false;
            GameLifespanEvent.sSessionId = Guid.NewGuid().ToString();
            if (await ResumeQueue())
            {
                Logging.Impl.Info("resume queue.");
            }
            else if (await ResumeGame())
            {
                Logging.Impl.Info("resume game.");
            }
        }

        /// <summary>
        /// Entry point for a user start; it may resume a different queued or running game instead
        /// of starting p, and because it awaits network calls it returns to its caller before the
        /// game is queued.
        /// </summary>
        internal async void StartGame(GameInfo p)
        {
            //开始游戏上报
            QueueStartQPRC data = new QueueStartQPRC
            {
                uid = $"{CenterInfo.Instance.UserId().lUid}",
                game_id = p.tShowInfo.sGameId,
                game_name = p.tShowInfo.sGame,
                game_platform = "PC",
                platform = "pc",
                queuestart_time = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"
            };
            HiiseeReport.SendWithParams("usr/click/start-game/client", data, "点击游戏开玩");
            // A new session id per click ties the following lifespan reports to this attempt, and
            // the same id is stored in p so the instance carries it.
            p.tShowInfo.sSessionId = Guid.NewGuid().ToString();
            GameLifespanEvent.sSessionId = p.tShowInfo.sSessionId;
            //查看有无排队信息
            if (await ResumeQueue())
            {
                Logging.Impl.Info("resume queue.");
                return;
            }
            //查看有无游戏中的信息
            if (await ResumeGame())
            {
                Logging.Impl.Info("resume game.");
                return;
            }
            //查看有无游戏时长,小于10分钟提示不足时长,跳转到赚时长页面
            long lPlayTime = await _fetchPlayTime();
            // Only a positive remainder below 600 shows the warning; 0 is also what _fetchPlayTime
            // returns on any failure, so a failed lookup goes straight to queueing. Example: 300
            // warns, while 0 and 1200 queue at once.
            if (lPlayTime < 600 && lPlayTime > 0)
            {
                AlertPopupHelper.Raw.Title("游戏时长快用完了").Content("当前游戏时长剩余不足10分钟").Cancel("继续游戏").Ok("去赚时长").OnCancel(() =>
                {
                    // recovery 0 marks a fresh start, against 1 set by the resume builders.
                    p.tShowInfo.recovery = 0;
                    _startQueue(p);
                }
                ).OnOk(()=>
                {
                    // Choosing to earn time opens the QR code window and does not start the game.
                    My.ViewModel.QRCodeHelper.Raw.Owner(Application.Current.MainWindow).Show();
                }).Show();
                return;
            }
            else
            {
                p.tShowInfo.recovery = 0;
                _startQueue(p);
            }
        }

        /// <summary>
        /// Checks run in order: show info present, user logged in, no live instance; only when all
        /// pass is the new instance queued, and a logged-out user gets the login window instead.
        /// </summary>
        internal void _startQueue(GameInfo p)
        {
            //Step1 创建游戏实例
            Logging.Impl.Info($"Starting queue. uid=>{CenterInfo.Instance.UserId().lUid}");
            if (p?.tShowInfo == null)
            {
                Logging.Impl.Error("Start Cloud Game Service Failed. Invalid GameShowInfo!");
                return;
            }

            if (!CenterInfo.Instance.UserInfo.bLogined)
            {
                LoginImpl.Instance.ShowLoginWnd(Application.Current.MainWindow);
                return;
            }

            // Null here means another game instance already exists.
            GameInst gameInst = CreateGameInst(p);
            if (gameInst == null)
            {
                AlertPopupHelper.Ok.Content("当前游戏正在运行，只能同时运行一款游戏！").Show();
                return;
            }

            gameInst.Enqueue();
        }

        /// <summary>
        /// Returns the server's available time, or 0 on a null result, a non-zero iSuccess, a
        /// missing response or any exception, so callers cannot tell zero time from a failed
        /// request.
        /// </summary>
        private async Task<long> _fetchPlayTime()
        {
            try
            {


                FuncResult<ZENTERIX.GetCloudGameUserGamePrivilegeRsp> req = await cloudgameui.getUserGamePrivilege(new ZENTERIX.GetCloudGameUserGamePrivilegeReq { tId = MsgMgr.CenterInfo.Instance.UserId() }, null);
                if (req == null)
                {
                    Logging.Impl.Error("get user game privilege on null result");
                    return 0;
                }

                if (0 != req.iSuccess)
                {
                    Logging.Impl.Error($"get user game privilege net failed ==>{req.retCode}");
                    return 0;
                }
                if (req.rsp == null)
                {
                    Logging.Impl.Error($"get  on null response.");
                    return 0;
                }
                Logging.Impl.Info($"available time:{req.rsp.lAvailableTime}");
                return req.rsp.lAvailableTime;
            }
            catch(Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Double-checked creation: the unlocked test skips the lock when a game exists, and the
        /// test inside the lock catches a racing caller that created one first; both cases return
        /// null, which callers treat as a game already running.
        /// </summary>
        private GameInst CreateGameInst(GameInfo p)
        {
            if (_gameInst == null)
            {
                lock (_gameInstLock)
                {
                    if (_gameInst != null)
                    {
                        return null;
                    }
                    _gameInst = new GameInst(p);
                    // The end handler clears the shared field before raising GameEnd, so GameEnd
                    // handlers may create a new instance; the log upload runs after both.
                    _gameInst.GameEndEvent += async () => 
                    {
                        _gameInst = null;
                        GameEnd?.Invoke();
                        await LogReporter.Report("游戏结束自动上报");
                    };
                    return _gameInst;
                }
            }
            return null;
        }

        #endregion


        #region 内部逻辑实现

        /// <summary>
        /// Resumes a queue entry only when the server reports one for this client type in a queue
        /// or normal state; any other answer returns false so callers fall through to ResumeGame.
        /// </summary>
        internal async Task<bool> ResumeQueue()
        {
            if (!CenterInfo.Instance.UserInfo.bLogined)
            {
                return false;
            }
            var request = new ZENTERIX.GetUserCloudGameQueueInfoReq
            {
                tId = CenterInfo.Instance.UserId(),
                lUid = CenterInfo.Instance.UserId().lUid
            };
            // Reports the lookup attempt with code 0 before the request is sent.
            TSDBReportHelper.GameLifeSpanStatusReport("", GameLifespanEvent.sSessionId, "", 1, GameLifespanEvent.EventKey_FetchQueueInfo, 0);

            var result = await cloudgameui.getUserCloudGameQueueInfoAsync(request, null);
            if (0 == result.iSuccess)
            {
                var rsp = result.rsp;
                // Entries with no game id or whose UA lacks the pc_hycgpc marker are ignored; rsp
                // is checked for null before its push info is read.
                if (rsp == null
                    || string.IsNullOrEmpty(rsp.tCloudGameQueuePushInfo.sGameId)
                    || !(rsp.tCloudGameQueuePushInfo.sZenteRixUA.Contains("pc_hycgpc"))
                    )
                {
                    return false;
                }
                ZENTERIX.CloudGameQueuePushInfo qInfo = rsp.tCloudGameQueuePushInfo;
                if (!(qInfo.iStatus == (int)ZENTERIX.GameQueueState.InQueue || qInfo.iStatus == (int)ZENTERIX.GameQueueState.Normal))
                {
                    return false;
                }
                return await _resumeQueue(rsp);
            }

            // Only a non-zero iSuccess reaches here; a successful lookup that was rejected above
            // returned false without this error report.
            TSDBReportHelper.GameLifeSpanStatusReport("", GameLifespanEvent.sSessionId, "", 1, GameLifespanEvent.EventKey_QueueError, GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_QueueError, GameLifespanEvent.SubError_NetError), "", "", $"Get Queue info net failed! code ==> {result.iSuccess}");
            Logging.Impl.Info($"Get Queue Info net failed!=>retcode:{result.iSuccess}");
            return false;
        }

        /// <summary>
        /// Like ResumeQueue, but for a game already running on the server; the response must name a
        /// game and carry the current user's GUID, otherwise the result is false.
        /// </summary>
        internal async Task<bool> ResumeGame()
        {
            if (!CenterInfo.Instance.UserInfo.bLogined)
            {
                return false;
            }
            var request = new ZENTERIX.GetUserRunningGameReq
            {
                tId = CenterInfo.Instance.UserId(),
                iSignalProtocol = 1
            };
            TSDBReportHelper.GameLifeSpanStatusReport("", GameLifespanEvent.sSessionId, "", 1, GameLifespanEvent.EventKey_FetchRunningGameInfo, 0);
            var result = await cloudgameui.getUserRunningGameAsync(request, null);
            if (0 == result.iSuccess)
            {
                var rsp = result.rsp;
                if (rsp == null 
                    || string.IsNullOrEmpty(rsp.sGameId) 
                    || !(rsp.tId.sGuid == CenterInfo.Instance.UserId().sGuid)
                    )
                {
                    return false;
                }
                return await _resumeGame(rsp);
            }
            TSDBReportHelper.GameLifeSpanStatusReport("", GameLifespanEvent.sSessionId, "", 1, GameLifespanEvent.EventKey_QueueError, GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_FetchRunningGameInfo, GameLifespanEvent.SubError_NetError), "", "", $"Get game info net failed! code ==> {result.iSuccess}");
            Logging.Impl.Info($"Get Game Info net failed!=>retcode:{result.iSuccess}");
            return false;
        }

        /// <summary>
        /// Rebuilds GameInfo from the running-game response with recovery 1 and the current
        /// lifespan session id, adds trial time for trial games, and hands the response to a new
        /// instance; any exception, such as a missing detail response, is logged and yields false.
        /// </summary>
        private async Task<bool> _resumeGame(ZENTERIX.GetUserRunningGameRsp rsp)
        {
            try
            {
                if (!CenterInfo.Instance.UserInfo.bLogined)
                {
                    Logging.Impl.Error("Resume Exception! Not Login");
                    return false;
                }
                //构建游戏信息,恢复游戏
                GameInfo gi = new GameInfo()
                {
                    tShowInfo = new GameShowInfo()
                    {
                        sDesc = rsp.tGameInfo.sDesc,
                        sGameId = rsp.sGameId,
                        sGame = rsp.tGameInfo.sGameName,
                        sUri = rsp.tGameInfo.sWebPic,
                        iGameType = rsp.tGameInfo.iGameType,
                        iMouseType = rsp.tGameInfo.iMouseType,
                        iTrialType = rsp.tGameInfo.iTrialType,
                        recovery = 1,
                        sSessionId = GameLifespanEvent.sSessionId,
                        iCodeRateType = rsp.tGameInfo.iCodeRateType,
                        
                    },
                    eSourceFrom = SourceFrom.LastQueueInfo,
                };
            
                // Trial games take the remaining time and guide action from the first trial entry
                // of the detail page, looked up by package name; an empty list gives 0 time.
                if (rsp.tGameInfo.iTrialType != 0)
                {
                    //获取余额
                    var rsp2 = await cloudgameui.getCloudGameDetailPage(new ZENTERIX.GetCloudGameDetailPageReq
                    {
                        tId = CenterInfo.Instance.UserId(),
                        sGameId = rsp.tGameInfo.sGamePackage
                    }, new TafReq { eReqMode = ReqMode.NativeOnly });
                    Logging.Impl.Info($"Resume: Trial game info count:{rsp2.rsp.vTrialGameInfo.Count}");
                    if (rsp2.rsp.vTrialGameInfo.Count == 0)
                    {
                        gi.tTrialInfo = new TrialInfo {iTrialTime = 0 };
                    }
                    else
                    {
                        var rspData = rsp2.rsp.vTrialGameInfo[0];
                        Logging.Impl.Info($"Resume Game: Trial game remain time:{rspData.iRemainTime} uri:{rspData.sTrialGuideAction}");
                        gi.tTrialInfo = new TrialInfo {iTrialTime = rspData.iRemainTime, sTrialGuideAction = rspData.sTrialGuideAction };
                    }
                }

                // Failure here means another instance was created meanwhile, so the running game
                // is not attached.
                var gameInst = CreateGameInst(gi);
                if (gameInst == null)
                {
                    Logging.Impl.Error("Resume Game Failed! A game is starting!");
                    return false;
                }
                gameInst.ResumeGame(rsp);
                return true;
            }
            catch (Exception e)
            {
                Logging.Impl.Error("resumeGame Error:" + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Queue counterpart of _resumeGame, built from the queue push info and base game info,
        /// which also reports whether attaching the queue entry succeeded.
        /// </summary>
        private async Task<bool> _resumeQueue(ZENTERIX.GetUserCloudGameQueueInfoRsp rsp)
        {
            try
            {
                if (!CenterInfo.Instance.UserInfo.bLogined)
                {
                    Logging.Impl.Error("Resume Exception! Not Login");
                    return false;
                }
            
                GameInfo gi = new GameInfo()
                {
                    tShowInfo = new GameShowInfo()
                    {
                        sDesc = "",
                        sGameId = rsp.tCloudGameQueuePushInfo.sGameId,
                        sGame = rsp.tGameBaseInfo.sGameName,
                        sUri = rsp.tGameBaseInfo.sWebPic,
                        iGameType = rsp.tGameBaseInfo.iGameType,
                        iTrialType = rsp.tGameBaseInfo.iTrialType,
                        sSessionId = GameLifespanEvent.sSessionId,
                        recovery = 1,
                        iCodeRateType = rsp.tGameBaseInfo.iCodeRateType,
                    },
                    eSourceFrom = SourceFrom.LastQueueInfo,
                };
            
                if (rsp.tGameBaseInfo.iTrialType != 0)
                {
                    //获取余额
                    var rsp2 = await cloudgameui.getCloudGameDetailPage(new ZENTERIX.GetCloudGameDetailPageReq
                    {
                        tId = CenterInfo.Instance.UserId(),
                        sGameId = rsp.tGameBaseInfo.sGamePackage
                    }, new TafReq { eReqMode = ReqMode.NativeOnly });
                    Logging.Impl.Info($"Resume Queue: Trial game info count:{rsp2.rsp.vTrialGameInfo.Count}");
                    if (rsp2.rsp.vTrialGameInfo.Count == 0)
                    {
                        gi.tTrialInfo = new TrialInfo {iTrialTime = 0 };
                    }
                    else
                    {
                        var rspData = rsp2.rsp.vTrialGameInfo[0];
                        Logging.Impl.Info($"Resume Queue: Trial game remain time:{rspData.iRemainTime} uri:{rspData.sTrialGuideAction}");
                        gi.tTrialInfo = new TrialInfo {iTrialTime = rspData.iRemainTime, sTrialGuideAction = rspData.sTrialGuideAction };
                    }
                }

                var gameInst = CreateGameInst(gi);
                if (gameInst == null)
                {
                    Logging.Impl.Error("Resume Failed! A game is starting!");
                    // Both outcomes report the has-queue-info event: failure carries the
                    // resume-failed error code and success carries code 0.
                    TSDBReportHelper.GameLifeSpanStatusReport(gi.tShowInfo.sGameId, GameLifespanEvent.sSessionId, "", 1, GameLifespanEvent.EventKey_HasQueueInfo, GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_HasQueueInfo, GameLifespanEvent.SubError_ResumeQueueFailed));
                    return false;
                }
                
                TSDBReportHelper.GameLifeSpanStatusReport(gi.tShowInfo.sGameId, GameLifespanEvent.sSessionId, "", 1, GameLifespanEvent.EventKey_HasQueueInfo, 0);
                // The instance is created first and only then given the queue response to
                // continue.
                gameInst.ResumeQueue(rsp);
                return true;
            }
            catch (Exception e)
            {
                Logging.Impl.Error("Resume Queue Failed!" + e.Message);
            }
            return false;
        }
        #endregion
    }
}
