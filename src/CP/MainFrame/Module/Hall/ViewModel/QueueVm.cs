/*
 * Drives the queue UI for one game operation. It manages three views, all bound to this object as
 * DataContext: the in-queue popup, a mini card shared by every instance, and the queue-finished
 * popup with its entry countdown. Callers push rank and remaining time through the update methods
 * and switch cards through the show and close methods, which mostly move window work onto the UI
 * thread. When the queue finishes, ShowEnterCard opens a modal popup and starts a countdown. The
 * user then enters (StartGame), gives up (StopGame), or lets the countdown expire, which stops the
 * game and offers requeueing; each path sends reports and then calls the IGameOpration.
 * SetMiniCard must run before any card method, because the mini card is a static field that those
 * methods use without a null check.
 */
namespace CP.MainFrame.Module.Hall.ViewModel
{
    #region references
    using System;
    using System.Timers;
    using System.Windows;
    using ZenterixFX.Dispatcher;
    using ZenterixFX.UILibrary.Helper;

    using CP.MainFrame.Utility;
    using CP.MainFrame.Module.Public.Model;
    using CP.MsgMgr.Utility;
    using CP.MainFrame.Module.Game.Model;
    using CP.MsgMgr;
    using CP.MainFrame.Module.Game.Interface;
    #endregion

    /// <summary>
    /// Every property below goes through the base Set helper, and the popups and mini card read
    /// them because each is given this instance as DataContext.
    /// </summary>
    internal class QueueVm:ViewModelBase
    {
        #region fields
        /// <summary>
        /// Non-null only while the queue-finished popup is open; its Closed handler resets it to
        /// null, which is how ShowEnterCard and the timeout handler tell whether it is showing.
        /// </summary>
        private QueueFinishPopup _enterPopup;
        /// <summary>
        /// Non-null only while the in-queue popup is open, reset by its Closed handler; ShowBigCard
        /// and CloseQueueCard rely on this to avoid a second popup or a close on nothing.
        /// </summary>
        private QueuePopup _queuePopup;
        /// <summary>
        /// Static, so one card is shared across all instances; it is assigned only by SetMiniCard.
        /// </summary>
        private static QueueMiniCard _queueMiniCard;
        /// <summary>
        /// Ticks every 1.3 s, not every second: from RemainTime 60 it reaches 0 after 60 ticks (78
        /// s), and the timeout branch runs on the 61st tick, about 79.3 s after start.
        /// </summary>
        private readonly Timer _tickTimer = new Timer(1300);
        private string _description;
        private int _queueRank;
        private long _remainTime;
        private string _gameName;
        private string _gameImage;
        private string _currentSession;
        private readonly IGameOpration _op;
        #endregion

        #region properties
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }
        /// <summary>
        /// 排队人数
        /// </summary>
        public int QueueRank
        {
            get => _queueRank;
            set => Set(ref _queueRank, value);
        }
        /// <summary>
        /// 剩余时间
        /// </summary>
        public long RemainTime
        {
            get => _remainTime;
            set => Set(ref _remainTime, value);
        }
        /// <summary>
        /// 游戏名称
        /// </summary>
        public string GameName
        {
            get => _gameName;
            set => Set(ref _gameName, value);
        }
        /// <summary>
        /// 游戏图片
        /// </summary>
        public string GameImage
        {
            get => _gameImage;
            set => Set(ref _gameImage, value);
        }
        /// <summary>
        /// 当前排队cookie
        /// </summary>
        public string CurrentSession { get => _currentSession; set => Set(ref _currentSession, value); }
        #endregion

        internal QueueVm(IGameOpration op)
        {
            _op = op;
            // AutoReset keeps the timer firing until Stop is called; Elapsed is raised on a
            // thread-pool thread, so the handler must hop to the UI thread before touching
            // windows.
            _tickTimer.AutoReset = true;
            _tickTimer.Elapsed += _onTickTimerElapsed;
        }
    
        /// <summary>
        /// 用户点击进入游戏,由弹窗调用
        /// </summary>
        /// <param name="session"></param>
        internal void StartGame(string session)
        {
            // Stored before the report is built so the report's session_id carries the session the
            // popup passed in.
            CurrentSession = session;
            var reportItem = new QueueEnterGameRC()
            {
                uid= $"{CenterInfo.Instance.UserId().lUid}",
                game_id = _op.GetGameInfo().tShowInfo.sGameId,
                game_name =_op.GetGameInfo().tShowInfo.sGame,
                game_platform ="PC",
                platform="pc",
                session_id = CurrentSession,
                queue_success_entergame_time = $"{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}"
            };
            HiiseeReport.SendWithParams("usr/click/queue_success_entergame/queue_popup", reportItem, "排队成功弹窗点击进入游戏");
            TSDBReportHelper.GameLifeSpanStatusReport(_op.GetGameInfo()?.tShowInfo.sGameId, _op.GetGameInfo()?.tShowInfo.sSessionId, _op.GetGameInfo()?.tRunInfo.ServerIp, _op.GetGameInfo()?.tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_QueueFinishAndStartGame, 0, _op.GetGameInfo()?.tRunInfo.RoomId, _op.GetGameInfo()?.tRunInfo.GameIp, "");
            // Leaves the queue first, then starts the game with the same session.
            _op.Dequeue();
            _op.Start(session);
        }
        
        /// <summary>
        /// 排队倒计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _onTickTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Any value of 1 or more is only decremented; the timeout branch runs once RemainTime
            // is below 1, which also covers a zero or negative value set through UpdateRemainTime.
            if (RemainTime >= 1)
            {
                RemainTime = RemainTime - 1;
                return;
            }
            // Popup state is read and windows are opened on the UI thread, not on the timer's
            // thread.
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                // If the finished popup has already closed, an expired countdown does nothing,
                // because the user has already left through another path.
                if (_enterPopup != null)
                {
                    //掉线处理
                    var reportItem = new QSTQueuePopupRC()
                    {
                        uid= $"{CenterInfo.Instance.UserId().lUid}",
                        game_id = _op.GetGameInfo().tShowInfo.sGameId,
                        game_name = _op.GetGameInfo().tShowInfo.sGame,
                        game_platform ="PC",
                        platform="pc",
                        session_id = CurrentSession,
                        queue_success_timeout_time = $"{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}"
                    };

                    HiiseeReport.SendWithParams("sys/pagehide/queue_success_timeout/queue_popup", reportItem, "排队成功弹窗超时");
                    _op.Dequeue();
                    // Stops the game with the finish-timeout reason after dequeuing, so the alert
                    // below offers a fresh queue, not a resume.
                    _op.Stop(StopReason.QueueFinishTimeout, true);
                    TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.USER_QUEUE_FINISH_TIMEOUT, _op.GetGameInfo().tShowInfo.sGameId);
                    TSDBReportHelper.GameLifeSpanStatusReport(_op.GetGameInfo().tShowInfo.sGameId, GameLifespanEvent.sSessionId, "", 0, GameLifespanEvent.EventKey_QueueFinishButTimeout, 0, "", "", "");
                    
                    // Queued as a separate UI callback, so the alert appears after the current
                    // dispatcher work completes.
                    DispatcherHelper.InvokeOnUIAsync((() =>
                    {
                        AlertPopupHelper.Raw
                            .Title("排队超时")
                            .Content("超时未进入游戏，请重新排队")
                            .Cancel("取消")
                            .Ok("重新排队")
                            .OnOk((() =>
                            {//重新排队
                                // Requeues with the current game show info; the message is posted,
                                // so the requeue happens on the dispatcher's schedule.
                                var requeue = new RequeueRequest()
                                {
                                    tGameShowInfo = _op.GetGameInfo().tShowInfo
                                };
                                UIDispatcher.Instance.PostMessage(requeue);
                            }))
                            .OnCancel((() =>
                            {//取消NoOperate
                            })).Show();
                        // Closing fires Closed, which nulls _enterPopup and ends the ShowDialog
                        // call in ShowEnterCard, which then stops the timer.
                        _enterPopup.Close();
                    }));
                }
            }));
        }
        #region 更新数据
        /// <summary>
        /// 更新剩余时间
        /// </summary>
        /// <param name="lRemainTime"></param>
        internal void UpdateRemainTime(long lRemainTime)
        {
            // Overwrites the countdown directly; while the timer runs, it keeps decrementing from
            // this new value.
            RemainTime = lRemainTime;
        }

        /// <summary>
        /// 更新排队位置
        /// </summary>
        /// <param name="iRank"></param>
        internal void UpdateRank(int iRank)
        {
            QueueRank = iRank;
        }

        /// <summary>
        /// 显示排队弹窗
        /// </summary>
        internal void ShowQueueCard()
        {
            // Set on the caller's thread before the dispatch; with no game info both become null.
            GameName = _op.GetGameInfo()?.tShowInfo.sGame;
            GameImage = _op.GetGameInfo()?.tShowInfo.sUri;
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                // An open in-queue popup is left as is, so repeated calls do not stack popups.
                if (_queuePopup != null)
                {
                    return;
                }
                // A visible mini card means the user shrank the view, so the big popup is not
                // forced back open.
                if (_queueMiniCard.Visibility == Visibility.Visible)
                {//如果已经在显示小弹窗
                    return;
                }
                ShowBigCard();
            }));
        }

        /// <summary>
        /// 取消排队状态
        /// </summary>
        /// <param name="bManual"></param>
        /// <returns></returns>
        public bool CancelQueueGame(bool bManual = true)
        {
            // A manual cancel sends the user-click and flow-result reports, while an automatic
            // cancel records only a lifespan event.
            if (bManual)
            {//手动取消发送用户确认放弃排队请求到后台
                var reportItem = new QueueOutRC()
                {
                    uid= $"{CenterInfo.Instance.UserId().lUid}",
                    game_id = _op.GetGameInfo().tShowInfo.sGameId,
                    game_name = _op.GetGameInfo().tShowInfo.sGame,
                    game_platform ="PC",
                    platform="pc",
                    session_id = CurrentSession,
                    queueout_confirm_time = $"{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}"
                };

                HiiseeReport.SendWithParams("usr/click/queueout_confirm/queueout_confirm_popup", reportItem, "用户确认退出排队");
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.USER_CANCEL_QUEUE, _op.GetGameInfo().tShowInfo.sGameId);
                TSDBReportHelper.GameLifeSpanStatusReport(_op.GetGameInfo()?.tShowInfo.sGameId, _op.GetGameInfo()?.tShowInfo.sSessionId, _op.GetGameInfo()?.tRunInfo.ServerIp, _op.GetGameInfo()?.tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_CancelQueueing, 0, _op.GetGameInfo()?.tRunInfo.RoomId, _op.GetGameInfo()?.tRunInfo.GameIp, "");
            }
            else
            {//自动取消
                TSDBReportHelper.GameLifeSpanStatusReport(_op.GetGameInfo()?.tShowInfo.sGameId, _op.GetGameInfo()?.tShowInfo.sSessionId, _op.GetGameInfo()?.tRunInfo.ServerIp, _op.GetGameInfo()?.tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_QueueFinishButCancelGame, 0, _op.GetGameInfo()?.tRunInfo.RoomId, _op.GetGameInfo()?.tRunInfo.GameIp, "");
            }
            // Both branches then dequeue and stop with the same reason, and clear the session so
            // later reports carry an empty session_id.
            _op.Dequeue();
            _op.Stop(StopReason.UserCanceledQueue, true);
            CurrentSession = "";

            // Returns true on every path.
            return true;
        }

        /// <summary>
        /// 终止游戏
        /// </summary>
        public void StopGame()
        {
            var reportItem = new QueueSuccessRC()
            {
                uid= $"{CenterInfo.Instance.UserId().lUid}",
                game_id = _op.GetGameInfo().tShowInfo.sGameId,
                game_name = _op.GetGameInfo().tShowInfo.sGame,
                game_platform ="PC",
                platform="pc",
                session_id = CurrentSession,
                queue_success_quitconfirm_time = $"{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}"
            };
            HiiseeReport.SendWithParams("usr/click/queue_success_quitconfirm/queue_success_quitconfirm_popup", reportItem, "排队成功但确认放弃进入游戏");
            // Unlike the cancel and timeout paths, this one stops the game without calling
            // Dequeue.
            _op.Stop(StopReason.QueueFinishCancel,true);
            TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.USER_QUEUE_FINISH_CANCEL, _op.GetGameInfo().tShowInfo.sGameId);
        }
        #endregion
        #region 卡片显示
        /// <summary>
        /// 显示大弹窗
        /// </summary>
        /// <param name="session">当前排队session</param>
        internal void ShowEnterCard(string session)
        {
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                // A second call while the popup is open is ignored and does not overwrite
                // CurrentSession.
                if (_enterPopup != null)
                {
                    return;
                }
                CurrentSession = session;
                var reportItem = new QSQueuePopupRC()
                {
                    uid= $"{CenterInfo.Instance.UserId().lUid}",
                    game_id = _op.GetGameInfo().tShowInfo.sGameId,
                    game_name = _op.GetGameInfo().tShowInfo.sGame,
                    game_platform = "PC",
                    platform="pc",
                    session_id = CurrentSession,
                    queue_success_time = $"{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}"
                };
                HiiseeReport.SendWithParams("sys/pageshow/queue_success/queue_popup", reportItem, "用户显示排队成功弹窗");

                // Queue duration in ticks (100 ns each); for example, a difference of 600,000,000
                // ticks divided by 10,000 ticks per millisecond gives a queue_time of 60,000 ms.
                var queueTicks = _op.GetGameTimeStatics().QueueEndTime - _op.GetGameTimeStatics().LaunchTime;
                long queueReportTime = queueTicks / TimeSpan.TicksPerMillisecond;

                TSDBReportHelper.GameLaunchTimeReport(_op.GetGameInfo().tShowInfo.sGameId, _op.GetGameInfo().tRunInfo.RoomId, "queue_time", queueReportTime, (int)GameLifespanPoint.LAUNCH_STEP_1_ENQUEUE);
                // Queued on the application dispatcher, so the main window is shown and activated
                // after this callback yields, for example while the modal dialog below runs its
                // loop.
                Application.Current.Dispatcher.InvokeAsync((() =>
                {//弹出游戏窗口横放大厅，然后又退出到后台
                    Application.Current.MainWindow.Show();
                    Application.Current.MainWindow.Activate();

                }));
                // The first tick comes 1.3 s later, after RemainTime has been reset to 60 just
                // below.
                _tickTimer.Start();
                RemainTime = 60;
                _enterPopup = new QueueFinishPopup
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this,
                    QueueSession = session
                };
                // Resetting the field on close lets the next ShowEnterCard open a fresh popup.
                _enterPopup.Closed += ((a, b) =>
                {
                    _enterPopup = null;
                });
                // ShowDialog blocks this callback until the popup closes, whether by entering,
                // giving up or timing out.
                _enterPopup.ShowDialog();
                // Runs only after the dialog closes, so the countdown stops on every exit path.
                _tickTimer.Stop();
            }));

        }

        /// <summary>
        /// 显示大卡
        /// </summary>
        internal void ShowBigCard()
        {
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                // The mini card is hidden even when the big popup is already open, so the two are
                // never shown together from this path.
                _queueMiniCard.Visibility = Visibility.Collapsed;
                if (_queuePopup != null)
                {
                    return;
                }
                _queuePopup = new QueuePopup
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                _queuePopup.Closed += ((a, b) =>
                {
                    _queuePopup = null;
                });
                // Modal: this callback stays blocked until the popup closes and its Closed handler
                // resets the field.
                _queuePopup.ShowDialog();
            }));
        }

        /// <summary>
        /// 关闭大卡
        /// </summary>
        internal void CloseQueueCard()
        {
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                // Hides the mini card first, so this method also clears the small view when no big
                // popup is open.
                _queueMiniCard.Visibility = Visibility.Collapsed;
                if (_queuePopup == null)
                {
                    return;
                }
                _queuePopup.Close();
            }));
        }

        /// <summary>
        /// 关闭排完队卡
        /// </summary>
        internal void CloseEnterCard()
        {
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                // Stops the countdown before closing, so no tick can reach the timeout branch
                // while the popup is closing.
                _tickTimer.Stop();
                _enterPopup?.Close();
            }));
        }

        /// <summary>
        /// 显示迷你卡
        /// </summary>
        internal void ShowSmallCard()
        {
            // Closing the big popup is queued, not awaited.
            CloseQueueCard();
            // Set on the caller's thread before the dispatch, unlike the visibility change below.
            _queueMiniCard.DataContext = this;
            DispatcherHelper.InvokeOnUIAsync((() =>
            {
                _queueMiniCard.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Must be called before any card method; it also starts the card collapsed so it shows
        /// only through ShowSmallCard.
        /// </summary>
        internal static void SetMiniCard(QueueMiniCard c)
        {
            _queueMiniCard = c;
            c.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
