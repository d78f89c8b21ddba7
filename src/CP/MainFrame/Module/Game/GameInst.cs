/*
 * Drives one cloud game session from queueing to teardown. Enqueue asks the queue service for a
 * slot. Queue replies and pushes move the state machine, and the user's confirmation leads to a
 * start request. The start response supplies the room, server and heartbeat interval, and those
 * drive a WebSocket connection. After connecting, a user login, a repeated hello handshake and
 * encode parameters lead to the stream-ready push, which starts the player and the timestamp
 * statistics. Several System.Timers timers run heartbeats, retries and timeouts on pool threads.
 * They share _info and the state flags, and StopGame, _quitQueueState or a failed enqueue all end
 * in _gameEnd, which releases timers, pushes and channel handlers and raises GameEndEvent.
 */
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.My.ViewModel;
using CP.MainFrame.Module.Play.ViewModel;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Module.Public.Settings;
using CP.MainFrame.Remote;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Utility;
using ZenterixFX.Dispatcher;
using ZenterixFX.LoginProxy;
using ZenterixFX.Report;
using ZENTERIX;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Wup;
using Wup.Jce;
using Logging = ZenterixFX.Log.Logging;
using Timer = System.Timers.Timer;

namespace CP.MainFrame.Module.Game
{
    class GameInst : CP.MainFrame.Module.Game.Interface.IGameOpration
    {
        /// <summary>
        /// Its numeric value is sent as iSignalProtocol in the start request; StartGameREQ always
        /// sends WebSocket.
        /// </summary>
        public enum SignalProtocolType
        {
            Tcp = 0,
            WebSocket = 1
        }
        /// <summary>
        /// Chooses what the channel-connected handler does: RESUME starts the player right after
        /// login, NEW waits for the stream-ready push.
        /// </summary>
        public enum GameType
        {
            NEW = 0,
            RESUME = 1
        }
        /// <summary>
        /// Serialized to JSON as the startup arguments in both the enqueue and start requests, so
        /// property names are the wire field names and must not be renamed.
        /// </summary>
        public class GameStartArgs
        {
            public string test_machine_ip { get; set; }
            public string app_common_data { get; set; }
            public bool use_new_gateway { get; set; }
            /// <summary>
            /// Empty when the local control settings are not valid; otherwise copied from them once
            /// in the constructor.
            /// </summary>
            public string game_account { get; set; }
            public string game_password { get; set; }
            public string encrypt_method { get; set; }
        }

        /// <summary>
        /// Shared run-time record: start and resume responses fill tRunInfo and tExtraInfo, and
        /// almost every report reads them.
        /// </summary>
        private readonly GameInfo _info;
        private readonly QueueVm _queueVm;
        private readonly StartVm _startVm;
        private readonly PlayVM _playVm;
        /// <summary>
        /// Every transition goes through SwitchState, whose boolean result gates Start, Enqueue and
        /// reconnecting; the launch checks read the current state.
        /// </summary>
        private readonly StateMachine _stateMachine = new StateMachine();
        private GameInst.GameType _gameType;
        private readonly GameStartArgs _args;
        private readonly Channel _channel;
        /// <summary>
        /// Counts hello retries for the lifetime of this instance; the retry handler gives up once
        /// it passes 50.
        /// </summary>
        private int _retryHelloCount = 0;
        /// <summary>
        /// Set by the first matching hello reply; later replies, including those from retries
        /// already in flight, are ignored.
        /// </summary>
        private bool _bRecvHello = false;

        /// <summary>
        /// Set by the pull timeout handler so that a stream-ready push arriving afterwards does not
        /// start the player.
        /// </summary>
        private bool _bRecvPullTimeout = false;
        public bool bNeedEventPush { get; set; } = true;
        /// <summary>
        /// Written and read only through Interlocked: 0 until the first cloud heartbeat reply, then
        /// 1. IsConnected requires it.
        /// </summary>
        private int _isCloudServerConnected = 0;
        /// <summary>
        /// Queue session that has already led to Start; queue pushes for this session are ignored
        /// so the enter card is not shown again.
        /// </summary>
        private string _enterGameQueueSession { get; set; }
        /// <summary>
        /// Session used by the queue heartbeat; cleared by DequeueREQ so pending heartbeat ticks
        /// return early.
        /// </summary>
        private string _queueingSession { get; set; }
        public bool bNeedQueuePush { get; set; }

        /// <summary>
        /// Replaced with a new one-shot timer on each connect attempt; stopped by the connected and
        /// connect-failed handlers.
        /// </summary>
        private Timer _connectTimeoutTimer;
        private Timer tsInfoTimer;
        private Timer tsReportTimer;
        /// <summary>
        /// Intervals are in milliseconds: proxy heartbeat 50 s, cloud heartbeat 10 s, hello retry
        /// 0.2 s, ping 3 s, pull-stream timeout 30 s, queue heartbeat 60 s. The signal timer's
        /// interval comes from the start response.
        /// </summary>
        private readonly Timer _proxyHeartTimer = new Timer(50000);
        private readonly Timer _cloudHeartTimer = new Timer(10000);
        private readonly Timer _retryHelloTimer = new Timer(200);
        private readonly Timer _newDelayStaticsTimer = new Timer(3000);
        private readonly Timer _recvPullTimeoutTimer = new Timer(30000);
        private readonly Timer _queueTimer = new Timer(60000);
        private readonly Timer _signalHeartTimer = new Timer();
        /// <summary>
        /// Holds tick timestamps for each launch step; each step reports the gap from the previous
        /// one in milliseconds.
        /// </summary>
        internal GameTimeStatics GameStatics { get; set; }

        internal event Action GameEndEvent;

        /// <summary>
        /// Builds the start arguments first, then stops early if tShowInfo is null. In that case
        /// the view models, channel, state and push registrations are never created, so those
        /// fields stay null.
        /// </summary>
        internal GameInst(GameInfo p)
        {
            _info = p;
            _args = new GameStartArgs
            {
                test_machine_ip = p.sTestIp,
                app_common_data = LoginProxyService.Instance.GetAppCommonData((ulong)CenterInfo.Instance.UserId().lUid),
                use_new_gateway = MsgServer.AppConfig.use_new_gateway,
                game_account = LocalGameControlSettings.Instance.IsValidData ? LocalGameControlSettings.Instance.Account.acc : "",
                game_password = LocalGameControlSettings.Instance.IsValidData ? LocalGameControlSettings.Instance.Account.password : "",
                encrypt_method = "aes"
            };
            GameStatics = new GameTimeStatics();
            if (_info.tShowInfo == null)
            {
                Logging.Impl.Error("GameShowInfo is null!");
                return;
            }

            if (_info.tRunInfo == null) 
                _info.tRunInfo = new GameRunInfo();

            // The app id chosen here travels in the start request and every delay report.
            _info.tRunInfo.AppId = MsgServer.Instance.bTestEnv ? 111 : 110;
            _info.tRunInfo.iCodeRateType = _info.tShowInfo.iCodeRateType;

            // The view models receive this instance so their actions can call back into Start,
            // Dequeue, Stop and the send methods.
            _queueVm = new QueueVm(this);
            _startVm = new StartVm(this);
            _playVm = new PlayVM(this);
            _channel = new Channel();

            // Channel handlers and timer callbacks must be attached before any connect, since
            // _connectGame can run as soon as the start response arrives.
            _initChannelEventListener();

            _stateMachine.SetCurrentGameName(p.tShowInfo.sGame);
            _stateMachine.SwitchState(GameState.Ready);
            // The lambdas capture this, so the current value of bNeedEventPush and bNeedQueuePush
            // is read on each call, not copied at registration.
            MsgServer.Instance.RegisterPush(1032001, _onCloudGameEventNotify, () => bNeedEventPush);
            MsgServer.Instance.RegisterPush(1032002, _onCloudGameQueueNotice, () => bNeedQueuePush);

            // TS strings from the player are only queued here; the background thread started by
            // _startTsTimer parses them.
            _playVm.UpdateTsInfoAction += OnUpdateTsInfoAction;
            _playVm.RegisterPush();
        }

        /// <summary>
        /// Final teardown reached from StopGame, _quitQueueState and the failed-enqueue paths.
        /// Detaching handlers before disposing stops late timer ticks and pushes from reaching this
        /// instance.
        /// </summary>
        private void _gameEnd()
        {
            try
            {
                // stop all timer
                if (_cloudHeartTimer != null)
                {
                    _cloudHeartTimer.Elapsed -= _onCloudTimerElapsed;
                    _cloudHeartTimer.Stop();
                    _cloudHeartTimer.Dispose();
                }

                if (_proxyHeartTimer != null)
                {
                    _proxyHeartTimer.Elapsed -= _onProxyTimerElapsed;
                    _proxyHeartTimer.Stop();
                    _proxyHeartTimer.Dispose();
                }

                if (_newDelayStaticsTimer != null)
                {
                    _newDelayStaticsTimer.Elapsed -= _onNewDelayStaticsTimerElapsed;
                    _newDelayStaticsTimer.Stop();
                    _newDelayStaticsTimer.Dispose();
                }

                // Clearing the delegate and unregistering the player's pushes stops TS strings
                // from being added after CompleteAdding below.
                if (_playVm != null)
                {
                    _playVm.UpdateTsInfoAction = null;
                    _playVm.UnRegisterPush();
                }

                // stop signal heart beat
                if (_signalHeartTimer != null)
                {
                    _signalHeartTimer.Elapsed -= _onSignalHeartTimerElapsed;
                    _signalHeartTimer.Stop();
                    _signalHeartTimer.Dispose();
                }

                tsInfoTimer?.Dispose();
                tsReportTimer?.Dispose();
                // Marks the TS queue complete; the consumer thread then exits once it has drained
                // the remaining strings, and later Add calls throw and are swallowed in
                // OnUpdateTsInfoAction.
                vTsStringList.CompleteAdding();

                MsgServer.Instance.UnRegisterPush(1032001, _onCloudGameEventNotify);
                MsgServer.Instance.UnRegisterPush(1032002, _onCloudGameQueueNotice);

                _channel.ConnectFailedEvent -= _onChannelConnectFailedEvent;
                _channel.ConnectedEvent -= _onChannelConnectedEvent;
                _channel.DisconnectedEvent -= _onChannelDisconnectedEvent;
            }
            finally
            {
                // Raised in finally so listeners learn the game ended even if some cleanup step
                // threw.
                GameEndEvent?.Invoke();
            }
        }

        #region virtual methods
        public GameInfo GetGameInfo()
        {
            return _info;
        }

        public GameTimeStatics GetGameTimeStatics()
        {
            return GameStatics;
        }

        /// <summary>
        /// Called when the user confirms the start dialog. It reports the confirm delay,
        /// ConfirmEndTime minus QueueEndTime in ms: a queue end at tick 10,000,000 and a confirm at
        /// tick 35,000,000 gives 2500 ms.
        /// </summary>
        public void StartReq()
        {
            GameStatics.ConfirmEndTime = DateTime.Now.Ticks;
            long lCost = (GameStatics.ConfirmEndTime - GameStatics.QueueEndTime) / TimeSpan.TicksPerMillisecond;
            string sGameId = _info.tShowInfo.sGameId;
            string sRoomId = _info.tRunInfo.RoomId;
            TSDBReportHelper.GameLaunchTimeReport(sGameId, sRoomId, "confirm_time", lCost, (int)GameLifespanPoint.LAUNCH_STEP_3_CONFIRMTIME_1);
            StartGameREQ();
        }
        /// <summary>
        /// Only proceeds when the state machine accepts Starting, so a repeated queue result cannot
        /// open a second start dialog.
        /// </summary>
        public void Start(string queueSession = "")
        {
            if (!_stateMachine.SwitchState(GameState.Starting))
            {
                return;
            }

            // Queue pushes stop mattering once the user is offered the start dialog; the session
            // is stored so _processQueuePush drops any push still arriving for it.
            bNeedQueuePush = false;
            _enterGameQueueSession = queueSession;
            _startVm.ShowStartDialog();
        }

        /// <summary>
        /// Detaches the queue heartbeat handler that each InQueue enqueue response attaches, then
        /// asks the server to remove the user from the queue.
        /// </summary>
        public void Dequeue()
        {
            _queueTimer.Stop();
            _queueTimer.Elapsed -= _onQueueTimerElapsed;

            bNeedQueuePush = false;
            DequeueREQ();
        }

        /// <summary>
        /// The game type is set to NEW before the state check, so even a rejected Enqueue resets a
        /// previous RESUME.
        /// </summary>
        public void Enqueue()
        {
            _gameType = GameType.NEW;
            if (!_stateMachine.SwitchState(GameState.Queueing))
            {
                return;
            }

            bNeedQueuePush = true;

            // LaunchTime is the base for the queue_time cost reported when the queue answers
            // Normal.
            GameStatics.LaunchTime = DateTime.Now.Ticks;
            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, GameLifespanEvent.sSessionId, "", _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_STEP, 0, "", "", "");
            EnqueueREQ();
        }

        public void Resume()
        {
            ResumeGame();
        }

        public void Stop(StopReason reason, bool bNeedNetReq = true)
        {
            StopGame(reason, bNeedNetReq);
        }

        /// <summary>
        /// Every channel send wrapper swallows exceptions, so a send on a closed channel is
        /// silently dropped; callbacks then never fire.
        /// </summary>
        public void SendProtocolPack(ProtocolId reqProtocolId, ProtocolId rspProtocolId,
            JceStruct pack, Action<byte[]> rspAct)
        {
            try
            {
                _channel.SendProtocolPack(reqProtocolId, rspProtocolId, pack, rspAct);
            }
            catch
            {
            }
        }

        public void SendProtocolPack(ProtocolId protocolId, byte[] protocolBytes)
        {
            try
            {
                _channel.SendProtocolPack(protocolId, "", protocolBytes);
            }
            catch
            {
            }
        }

        public void SendCommand(string command, string token, byte[] packet)
        {
            try
            {
                _channel.SendCommand(command, token, packet);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The socket being up is not enough: the first cloud heartbeat reply must also have
        /// arrived. Interlocked.Add with 0 is an atomic read of the flag.
        /// </summary>
        public bool IsConnected()
        {
            return _channel.IsConnected() && Interlocked.Add(ref _isCloudServerConnected, 0) != 0;
        }
        #endregion

        #region push & notices
        /// <summary>
        /// Handles server pushes registered for id 1032001. Offline and GameBlock close the game
        /// and show an alert, while QueueTimeout only stops and reports. Pushes for any other room
        /// id are ignored.
        /// </summary>
        private void _onCloudGameEventNotify(List<byte> bytes)
        {
            try
            {
                var inputStream = new JceInputStream(bytes.ToArray());
                var gameEvent = new CloudGameEventNotify();
                gameEvent.ReadFrom(inputStream);

                Logging.Impl.Info($"OnCloudGameEventNotify! Event=>{gameEvent.iEvent}, sMessage => {gameEvent.sMessage}");

                // Offline and GameBlock run the same sequence: stop with CloseByServer (which also
                // sends the stop request), close the play window, alert "launch failed / server
                // error", then two reports.
                if (gameEvent.iEvent == (int)CloudGameEventType.Offline)
                {
                    if (gameEvent.sRoomId == _info.tRunInfo?.RoomId)
                    {
                        StopGame(StopReason.CloseByServer);
                        _playVm?.Close();
                        AlertPopupHelper.Raw.Title("启动失败").Content("服务器异常!").Ok("确定").Show();

                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_BYTAF,
                            _info.tShowInfo.sGameId);

						TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId,
							_info.tRunInfo?.ServerIp, _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH, -1,
							_info.tRunInfo?.RoomId, _info.tRunInfo?.GameIp, $"on cloud game event notify event ==>{gameEvent.iEvent}");
                    }
                }

                if (gameEvent.iEvent == (int)CloudGameEventType.GameBlock)
                {
                    if (gameEvent.sRoomId == _info.tRunInfo?.RoomId)
                    {
                        StopGame(StopReason.CloseByServer);
                        _playVm?.Close();
                        AlertPopupHelper.Raw.Title("启动失败").Content("服务器异常!").Ok("确定").Show();

                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_BYTAF,
                            _info.tShowInfo.sGameId);

                        TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId,
                            _info.tShowInfo.sSessionId, _info.tRunInfo?.ServerIp, _info.tShowInfo.recovery,
                            (int)GameLifespanPoint.LAUNCH_NOT_FINISH, -1, _info.tRunInfo?.RoomId,
                            _info.tRunInfo?.GameIp, $"on cloud game event notify event ==>{gameEvent.iEvent}");
                    }
                }

                // No alert or window close here: this case only stops the game and reports.
                if (gameEvent.iEvent == (int)CloudGameEventType.QueueTimeout)
                {
                    if (gameEvent.sRoomId == _info.tRunInfo?.RoomId)
                    {
                        StopGame(StopReason.CloseByServer);

                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_BYTAF,
                    _info.tShowInfo.sGameId);

                        TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId,
                            _info.tShowInfo.sSessionId, _info.tRunInfo?.ServerIp, _info.tShowInfo.recovery,
                            (int)GameLifespanPoint.LAUNCH_NOT_FINISH, -1, _info.tRunInfo?.RoomId,
                            _info.tRunInfo?.GameIp, $"on cloud game event notify event ==>{gameEvent.iEvent}");
                    }
                }
            }
            catch(Exception ex)
            {
                Logging.Impl.Exception($"OnCloudGameEventNotify exception=>{ex}");
            }
        }

        /// <summary>
        /// Decodes the queue push and passes its inner info to the shared handler used by
        /// ResumeQueue; decode errors are logged and dropped.
        /// </summary>
        private void _onCloudGameQueueNotice(List<byte> bytes)
        {
            try
            {
                var inputStream = new JceInputStream(bytes.ToArray());
                var queueNotice = new CloudGameQueueNotice();
                queueNotice.ReadFrom(inputStream);
                _processQueuePush(queueNotice.tCloudGameQueuePushInfo);
                Logging.Impl.Info($"OnCloudGameQueueNotice! iStatus=>{queueNotice.tCloudGameQueuePushInfo.iStatus}, uid => {queueNotice.tCloudGameQueuePushInfo.lUid}, sGameId => {queueNotice.tCloudGameQueuePushInfo.sGameId}, session => {queueNotice.tCloudGameQueuePushInfo.sQueueSessionId}");
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception("OnCloudGameQueueNotice exception=>" + ex.Message);
            }
        }
        #endregion

        #region channel event listener
        /// <summary>
        /// Registers the channel and protocol handlers once per instance; _gameEnd removes only the
        /// three connection handlers and the timer callbacks it names.
        /// </summary>
        private void _initChannelEventListener()
        {
            _channel.ConnectedEvent += _onChannelConnectedEvent;
            _channel.DisconnectedEvent += _onChannelDisconnectedEvent;
            _channel.ConnectFailedEvent += _onChannelConnectFailedEvent;
            
            // 注册协议监听
            _channel.AddProtocolPush(ProtocolId.PROTOCOL_NOTIFY_AVREADY, _onCloudGameStreamReady);
            // The AVREADY push is what ends the pull-stream wait and starts the player for NEW
            // games.
            _channel.AddProtocolPush(ProtocolId.PROTOCOL_CLOUD_CURSOR_EVENT, _onCloudCursorEvent);
            _channel.AddProtocolPush(ProtocolId.PROTOCOL_GAMING_EVENT, _onHandleGameEventNotice);
            _channel.AddProtocolPush(ProtocolId.PROTOCOL_CLOUDGAME_COMMON_EVENT, _onCloudGameCommonEvent);

            // heartbeat timer
            _cloudHeartTimer.Elapsed += _onCloudTimerElapsed;

            // say hello timer
            _retryHelloTimer.Elapsed += _onRetryHelloElapsed;

            // The hello retry timer handler is attached here but is not removed in _gameEnd, so
            // StopGame stops that timer explicitly.
            _newDelayStaticsTimer.Elapsed += _onNewDelayStaticsTimerElapsed;
        }

        /// <summary>
        /// Every 3 s, sends a ping whose id is the current millisecond (0 to 999); replies with
        /// another id are ignored, so only the matching reply is measured.
        /// </summary>
        private void _onNewDelayStaticsTimerElapsed(object sender, ElapsedEventArgs e)
        {
            CloudGamePing pingPack = new CloudGamePing
            {
                lId = DateTime.Now.Millisecond,
                lClientSendTs = DateTime.Now.Ticks
            };

            _channel.SendCommand("ping", "", pingPack, "ping", (packet) =>
            {
                CloudGamePing pack = JceSerialize.FromBytes<CloudGamePing>(packet.packetBytes.ToArray());
                if (pack.lId != pingPack.lId)
                {
                    return;
                }

                // Round trip in ms from the send ticks echoed back. The proxy's own timestamp
                // difference is subtracted for the first value: a 90 ms round trip with a proxy
                // difference of 30 reports 60, 30 and 90.
                long lShowDelayMI = (DateTime.Now.Ticks - pack.lClientSendTs) / TimeSpan.TicksPerMillisecond;
                long lReal = pack.lPorxyBackTs - pack.lProxySendTs;

                TSDBReportHelper.NetDelayReport2(lShowDelayMI - lReal, lReal, lShowDelayMI,
                _info.tExtraInfo.user_province, _info.tExtraInfo.proxy_province, _info.tExtraInfo.cloud_province,
                _info.tRunInfo.AppId, _info.tRunInfo.RoomId, _info.tShowInfo.sGameId);
            });
        }

        /// <summary>
        /// Stops the connect timeout so it does not report a second failure, then reports and
        /// offers only an exit. OK and close both stop and close the window, so the game cannot
        /// stay half-started.
        /// </summary>
        private void _onChannelConnectFailedEvent()
        {
            _connectTimeoutTimer?.Stop();

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH, 
                GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_WEBSOCKET_FINISH, GameLifespanPhase.FAILURE), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

            Logging.Impl.Error("Proxy server connect failed => " + _info.tRunInfo.ServerIp);

            AlertPopupHelper.Raw.Title("启动失败").Content("服务器连接失败").Ok("退出游戏").OnOk(() =>
            {
                Stop(StopReason.WebsocketConnectFailed);
                _playVm?.Close();
                
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_REMOTEPLAYER, _info.tShowInfo.sGameId);
            }).OnClose(() =>
            {
                Stop(StopReason.WebsocketConnectFailed);
                _playVm?.Close();

                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_REMOTEPLAYER, _info.tShowInfo.sGameId);
            }).Show();
        }

        // 游戏事件通知
        private void _onHandleGameEventNotice(byte[] packetBytes)
        {
            // Decoded without a try block, so a malformed packet throws into the channel's push
            // dispatcher.
            var inputStream = new JceInputStream(packetBytes);
            var gameEvent = new CloudGamingEvent();
            gameEvent.ReadFrom(inputStream);

            // Only the buy-game event with the Start_OK code triggers the "account has not
            // purchased this game" popup; every event is logged below.
            if (gameEvent.ev == (int)GameEventId.eGEI_BuyGame && gameEvent.code == (int)GameErrorCode.eGEC_Start_OK)
            {
                AlertPopupHelper.Raw.Title("启动失败").Content("您的帐号未购买此游戏，请购买后再启动").Ok("退出游戏")
                    .OnOk(() =>
                    {
                        Stop(StopReason.UserCancelForNoGame);
                        _playVm?.Close();

                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_USERCANCEL, _info.tShowInfo.sGameId);

						TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, 
                            _info.tRunInfo.ServerIp, _info.tShowInfo.recovery, 
                            (int)GameLifespanPoint.LAUNCH_USER_CANCEL, 
                            0, 
                            _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");
					}).OnClose(() =>
                    {
                        Stop(StopReason.UserCancelForNoGame);
                        _playVm?.Close();

                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_USERCANCEL, _info.tShowInfo.sGameId);

						TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, 
                            _info.tRunInfo.ServerIp, _info.tShowInfo.recovery, 
                            (int)GameLifespanPoint.LAUNCH_USER_CANCEL, 
                            0, 
                            _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");
					}).Show();
            }
            
            Logging.Impl.Info($"GAMING_EVENT Notice: event_id=>{gameEvent.ev}, event_code=>{gameEvent.code}");
        }

        /// <summary>
        /// Only the OpenUri event is acted on; a null decode result is logged and ignored.
        /// </summary>
        private void _onCloudGameCommonEvent(byte[] packetBytes)
        {
            try
            {
                var eventRsp = WupHelper.ByteToResp<CloudGameCommonEvent>(packetBytes);
                if (eventRsp == null)
                {
                    Logging.Impl.Error("Cloud game common event rsp is null!");
                    return;
                }

                if (eventRsp.ev == (int)GameCommonEventId.OpenUri)
                {
                    _openUri(eventRsp.content);
                }

            }
            catch (Exception ex )
            {
                Logging.Impl.Error("Open uri error:" + ex.Message);
            }
        }

        /// <summary>
        /// Accepts only absolute http or https URIs. The browser is opened on a pool task, and
        /// errors there are logged inside that task.
        /// </summary>
        private void _openUri(string uri)
        {
            try
            {
                if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsedUri) ||
                    (parsedUri.Scheme != Uri.UriSchemeHttp && parsedUri.Scheme != Uri.UriSchemeHttps))
                {
                    Logging.Impl.Error("Open uri error: unsupported uri " + uri);
                    return;
                }

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        BrowserHelper.OpenDefaultBrowserUrl(uri);
                    }
                    catch (Exception ex)
                    {
                        Logging.Impl.Error("Open uri error:" + ex.Message + " !");
                    }
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always records Disconnected. A normal close ends there; otherwise a reconnect is started
        /// only if the state machine accepts Reconnecting.
        /// </summary>
        private void _onChannelDisconnectedEvent(bool bNormalClose)
        {
            _stateMachine.SwitchState(GameState.Disconnected);
            if (bNormalClose)
            {
                return;
            }

            if (!_stateMachine.SwitchState(GameState.Reconnecting))
            {
                return;
            }

            _connectGame();
        }

        /// <summary>
        /// During a reconnect the session is already logged in, so it only moves to Reconnected and
        /// skips login, hello and the reports.
        /// </summary>
        private void _onChannelConnectedEvent()
        {
            _connectTimeoutTimer?.Stop();

            if (_stateMachine.IsCurrentState(GameState.Reconnecting))
            {
                _stateMachine.SwitchState(GameState.Reconnected);
                return;
            }

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_WEBSOCKET_FINISH, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

            _stateMachine.SwitchState(GameState.Connected);

            // RESUME starts the player right away, since the stream is already running, while NEW
            // waits for the AVREADY push in _onCloudGameStreamReady. The null check keeps the TS
            // timers from starting twice.
            if (_gameType == GameType.RESUME)
            {
                _sendUserLogin();
                _startPlayer();
                if (tsInfoTimer == null)
                {
                    _startTsTimer();
                }
            }
            else
            {
                _sendUserLogin();
            }
        }

        /// <summary>
        /// Login to the proxy for the current room. Its reply starts the chain: send_command_time
        /// report, hello handshake and the 50 s proxy heartbeat.
        /// </summary>
        private void _sendUserLogin()
        {
            Logging.Impl.Info($"Start User Login! roomId=>{_info.tRunInfo.RoomId}");

            var userLogin = new UserLogin
            {
                sRoomId = _info.tRunInfo.RoomId
            };

            _channel.SendCommand("userlogin", "", userLogin, "userlogin", packet =>
            {
                Logging.Impl.Info("User Login Finished. Send Hello Message & Start Heartbeat!");
                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp, 
                    _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_PACK_COMMAND, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

                // The cost is SendCommandTime minus ConfirmEndTime in ms; for RESUME,
                // ConfirmEndTime may never have been set by StartReq.
                GameStatics.SendCommandTime = DateTime.Now.Ticks;
                long lCostConfirm = (GameStatics.SendCommandTime - GameStatics.ConfirmEndTime) / TimeSpan.TicksPerMillisecond;
                string sGameId = _info.tShowInfo.sGameId;
                string sRoomId = _info.tRunInfo.RoomId;
                TSDBReportHelper.GameLaunchTimeReport(sGameId, sRoomId, "send_command_time", lCostConfirm, (int)GameLifespanPoint.LAUNCH_STEP_4_SENTCOMMAND);
                _sendHelloMessage();
                // The Elapsed handler is attached each time a login reply arrives; _gameEnd
                // removes one attachment.
                _proxyHeartTimer.AutoReset = true;
                _proxyHeartTimer.Elapsed += _onProxyTimerElapsed;
                _proxyHeartTimer.Start();
            });
        }

        /// <summary>
        /// Proxy heartbeat with id 1, matched in its reply so cloud heartbeat replies (id 2) are
        /// not counted here. The delay is in ticks and converted to ms: 1,500,000 ticks is 150 ms,
        /// above the 100 ms log threshold.
        /// </summary>
        private void _onProxyTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var proxyHeartbeat = new CloudGameHeartbeat
            {
                lId = 1,
                lTs = DateTime.Now.Ticks
            };

            _channel.SendCommand("heartbeat", "", proxyHeartbeat, "heartbeat", packet =>
            {
                var pack = JceSerialize.FromBytes<CloudGameHeartbeat>(packet.packetBytes.ToArray());
                if (pack.lId != 1)
                {
                    return;
                }

                var delay = (DateTime.Now.Ticks - pack.lTs);

                TSDBReportHelper.NetDelayReport("cg_proxydelay", delay / TimeSpan.TicksPerMillisecond,
                    _info.tRunInfo.AppId, _info.tRunInfo.RoomId, _info.tShowInfo.sGameId);

                if (delay / TimeSpan.TicksPerMillisecond > 100)
                {
                    Logging.Impl.Info($"Proxy Server: Id=>{pack.lId}, Delay=>{delay / TimeSpan.TicksPerMillisecond}ms");
                }
            });
        }

        /// <summary>
        /// Sends hello content 666 and compares the echo. The 200 ms retry timer is started first,
        /// so unanswered hellos are resent by _onRetryHelloElapsed until a reply matches.
        /// </summary>
        private void _sendHelloMessage()
        {
            _retryHelloTimer.AutoReset = true;
            _retryHelloTimer.Start();
            Logging.Impl.Info("Send Hello!");
            var packContent = 666;
            var requestHello = new ClientHelloRequest
            {
                Content = packContent
            };

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_PING_COMMAND, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

            // Goes through the wrapper, so a send failure is swallowed and the retry timer
            // resends.
            SendProtocolPack(ProtocolId.PROTOCOL_COMMAND_REQUEST, ProtocolId.PROTOCOL_COMMAND_REQUEST_RES, requestHello,
            bytes =>
            {
                // Retries can produce several replies; only the first matching one runs the
                // start-up steps below.
                if (_bRecvHello)
                {
                    return;
                }
                var outObj = JceSerialize.FromBytes<ClientHelloRequest>(bytes);
                var bResult = outObj.Content == packContent;
                Logging.Impl.Info($"Client Hello Request result =>{bResult}");
                if (bResult)
                {
                    _bRecvHello = true;
                    _retryHelloTimer.Stop();

                    TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp, 
                        _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_SEND_EARLY_PACK, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

                    Logging.Impl.Info("Send Stream Encode Params & Start Net Delay Inspect.");
                    // Encode parameters, cloud heartbeat and ping statistics start only after the
                    // cloud side has answered hello.
                    _sendStreamEncodeParams(StreamEncodeHelper.CreateAVCodec());

                    _cloudHeartTimer.AutoReset = true;
                    _cloudHeartTimer.Start();

                    _newDelayStaticsTimer.AutoReset = true;
                    _newDelayStaticsTimer.Start();

                    // 收流拉取推流
                    if (_gameType != GameType.RESUME)
                    {
                        // For NEW games the 30 s one-shot pull timeout is armed; the stream-ready
                        // push stops it. For RESUME no handler is attached here, so its Start has
                        // no effect on this path.
                        _recvPullTimeoutTimer.Stop();
                        _recvPullTimeoutTimer.AutoReset = false;

                        _recvPullTimeoutTimer.Elapsed += (sender, args) =>
                        {
                            // Set before stopping so a stream-ready push arriving during shutdown
                            // returns early.
                            _bRecvPullTimeout = true;

                            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH,
                                GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_GET_CLOUD_STREAM, GameLifespanPhase.TIMEOUT), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "receive pull stream push timeout.");

                            Stop(StopReason.ReceivePullStreamTimeout);
                            _playVm?.Close();

                            AlertPopupHelper.Raw.Title("启动失败").Content("等待云端数据超时！").Ok("确定")
                                .OnOk(() =>
                                {
                                })
                                .OnClose(() =>
                                {
                                })
                                .Show();
                        };
                    }

                    // Runs for both game types, right after the handler has been attached.
                    _recvPullTimeoutTimer.Start();
                    _getCloudServerInfo();
                }
            });
        }

        /// <summary>
        /// Asks the cloud side for its address and environment, only when show_top_info is on. The
        /// reply sets the play view's labels and replaces tRunInfo.GameIp used by later reports.
        /// </summary>
        private void _getCloudServerInfo()
        {
            if (!MsgServer.AppConfig.show_top_info)
            {
                return;
            }

            Logging.Impl.Info("Get CloudServerInfo......");

            var serverInfo = new CloudGameServer();
            serverInfo.env = MsgServer.AppConfig.test_env ? (int)CloudGameEnv.Test : (int)CloudGameEnv.Product;
            serverInfo.version = MsgServer.Instance.m_sAppVersion;
            serverInfo.serverIp = "0.0.0.0";

            SendProtocolPack(ProtocolId.PROTOCOL_SERVER_INFO, ProtocolId.PROTOCOL_SERVER_INFO_RES, serverInfo, bytes =>
            {
                var onServerInfo =
                    JceSerialize.FromBytes<CloudGameServer>(bytes);
                if (null != onServerInfo)
                {
                    // 更新服务器ip
                    _playVm.CloudServerIp = onServerInfo.serverIp;
                    _info.tRunInfo.GameIp = onServerInfo.serverIp;

                    // Environment values other than Dev, Test and Product leave the label
                    // unchanged.
                    if (onServerInfo.env == (int)CloudGameEnv.Dev)
                    {
                        _playVm.CloudServerEnv = "Dev";
                    }
                    if (onServerInfo.env == (int)CloudGameEnv.Test)
                    {
                        _playVm.CloudServerEnv = "Test";
                    }
                    if (onServerInfo.env == (int)CloudGameEnv.Product)
                    {
                        _playVm.CloudServerEnv = "Product";
                    }

                    Logging.Impl.Info($"server ip=>{onServerInfo.serverIp};server env=>{onServerInfo.env};server version=>{onServerInfo.version}");
                }
            });
        }

        /// <summary>
        /// The hello is resent before the count is checked, so the 51st tick (about 10.2 s after
        /// the first) still resends, then stops retrying and offers only exit.
        /// </summary>
        private void _onRetryHelloElapsed(object sender, ElapsedEventArgs e)
        {
            _retryHelloCount++;
            _sendHelloMessage();
            if (_retryHelloCount > 50)
            {
                _retryHelloTimer.Stop();
                AlertPopupHelper.Raw.Title("启动失败").Content("连接云端失败！").Ok("确定")
                    .OnOk(() =>
                    {
                        Stop(StopReason.SayHelloFailed);
                        _playVm?.Close();
                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_CONNECT, _info.tShowInfo.sGameId);

                        TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                            _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH, 
                            GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_PING_COMMAND, GameLifespanPhase.TIMEOUT), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "Send Hello timeout.");
                    })
                    .OnClose(() =>
                    {
                        Stop(StopReason.SayHelloFailed);
                        _playVm?.Close();
                        TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_CONNECT, _info.tShowInfo.sGameId);

                        TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                            _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH, 
                            GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_PING_COMMAND, GameLifespanPhase.TIMEOUT), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "Send Hello timeout.");
                    })
                    .Show();
            }
        }

        /// <summary>
        /// Cloud heartbeat every 10 s through the command protocol, with id 2. The first reply of
        /// any id flips the connected flag 0→1 with Interlocked.Exchange, so OnCloudReadyDelegate
        /// fires exactly once per instance.
        /// </summary>
        private void _onCloudTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var proxyHeartbeat = new CloudGameHeartbeat
            {
                lId = 2,
                lTs = DateTime.Now.Ticks
            };

            SendProtocolPack(ProtocolId.PROTOCOL_COMMAND_HEART,
            ProtocolId.PROTOCOL_COMMAND_HEART_RES, proxyHeartbeat, bytes =>
            {
                if (Interlocked.Exchange(ref _isCloudServerConnected, 1) == 0)
                {
                    _playVm?.OnCloudReadyDelegate?.Invoke();
                }
                var pack = JceSerialize.FromBytes<CloudGameHeartbeat>(bytes);
                // The ready flag is set before this id check, so even a reply with another id
                // counts as proof that the cloud is reachable.
                if (pack.lId != 2)
                {
                    return;
                }

                var delay = (DateTime.Now.Ticks - pack.lTs);

                TSDBReportHelper.NetDelayReport("cg_clouddelay", delay / TimeSpan.TicksPerMillisecond,
                    _info.tRunInfo.AppId, _info.tRunInfo.RoomId, _info.tShowInfo.sGameId);

                if (delay / TimeSpan.TicksPerMillisecond > 100)
                {
                    Logging.Impl.Info($"Cloud Server: Id=>{pack.lId}, Delay=>{delay / TimeSpan.TicksPerMillisecond}ms");
                }
            });
        }

        /// <summary>
        /// Reports send_codeparam_time as SendEncodeTime minus SendCommandTime in ms. The response
        /// is routed straight to the play view model, bypassing the swallowing wrapper, so a send
        /// failure throws into the hello reply callback.
        /// </summary>
        private void _sendStreamEncodeParams(CloudGameAVCodec c)
        {
            GameStatics.SendEncodeTime = DateTime.Now.Ticks;
            long lCost = (GameStatics.SendEncodeTime - GameStatics.SendCommandTime) / TimeSpan.TicksPerMillisecond;
            string sGameId = _info.tShowInfo.sGameId;
            string sRoomId = _info.tRunInfo.RoomId;
            TSDBReportHelper.GameLaunchTimeReport(sGameId, sRoomId, "send_codeparam_time", lCost, (int)GameLifespanPoint.LAUNCH_STEP_5_CODING);

            Logging.Impl.Info("Sending Stream Encode Params. param=>" + JsonSerializer.Serialize(c));

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_ENCODE, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

            _channel.SendProtocolPack(ProtocolId.PROTOCOL_ENCODE_PARAMS,
                ProtocolId.PROTOCOL_ENCODE_PARAMS_RES, c, _playVm.OnChangeAvCodeRes);
        }

        /// <summary>
        /// The pull timer is stopped before the flag check so it cannot fire after the push
        /// arrives; if it already fired, the stream is ignored because the game is stopping.
        /// </summary>
        private void _onCloudGameStreamReady(byte[] packetBytes)
        {
            _recvPullTimeoutTimer.Stop();

            if (_bRecvPullTimeout)
            {
                Logging.Impl.Info("wait for pull stream push timeout.");
                return;
            }

            Logging.Impl.Info("Stream Ready. Start Player!");

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_GET_CLOUD_STREAM, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");
            _startPlayer();
            if (tsInfoTimer == null)
            {
                _startTsTimer();
            }
        }

        /// <summary>
        /// Stores the cloud cursor version on the play view model before invoking the update
        /// action; decode or handler errors are swallowed.
        /// </summary>
        private void _onCloudCursorEvent(byte[] packetBytes)
        {
            try
            {
                var inputStream = new JceInputStream(packetBytes);
                var cursorInfo = new CloudCursorData();
                cursorInfo.ReadFrom(inputStream);
                _playVm._lastCursorVersion = cursorInfo.cloud_version;

                _playVm?.UpdateCursorAct?.Invoke(cursorInfo);
            }
            catch
            {
            }
        }

        private void _startPlayer()
        {
            _playVm.StartPlayer();
        }
        #endregion

        #region queue and game
        /// <summary>
        /// Queue heartbeat every 60 s while queueing. An empty session means DequeueREQ has already
        /// run, so the tick does nothing.
        /// </summary>
        private async void _onQueueTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (string.IsNullOrEmpty(_queueingSession))
            {
                return;
            }

            var rsp = await cloudgameui.onCloudGameQueueHeartBeatAsync(new OnCloudGameQueueHeartBeatReq
            {
                tId = CenterInfo.Instance.UserId(),
                sQueueSessionId = _queueingSession
            });

            if (rsp.iSuccess != (int)TafResponseRet.TAFSUCCESS)
            {
                Logging.Impl.Info("Queue Heartbeat Failed!");
            }
        }

        /// <summary>
        /// Restores a queue found on restart: re-enables queue pushes, seeds the rank, and replays
        /// the stored push info through the same handler as live pushes.
        /// </summary>
        internal void ResumeQueue(GetUserCloudGameQueueInfoRsp rsp)
        {
            bNeedQueuePush = true;
            _queueVm.UpdateRank(rsp.tCloudGameQueuePushInfo.iRank);
            _processQueuePush(rsp.tCloudGameQueuePushInfo);
        }

        /// <summary>
        /// Fills show and run info from the running-game response and marks the type RESUME; the
        /// popup's choice then leads to Resume or Stop.
        /// </summary>
        internal void ResumeGame(GetUserRunningGameRsp rsp)
        {
            _gameType = GameType.RESUME;

            _info.tShowInfo.sGame = rsp.tGameInfo.sGameName;
            _info.tShowInfo.sGameId = rsp.sGameId;
            _info.tShowInfo.sUri = rsp.tGameInfo.sWebPic;
            _info.tShowInfo.iGameType = rsp.tGameInfo.iGameType;
            _info.tShowInfo.iMouseType = rsp.tGameInfo.iMouseType;
            _info.tRunInfo.RoomId = rsp.sRoomId;
            _info.tRunInfo.ServerIp = rsp.sServerIP;
            _info.tRunInfo.ServerPort = rsp.iServerPort;
            // A zero interval from the server becomes 3, so the signal heartbeat runs every 3000
            // ms instead of every 0 ms.
            _info.tRunInfo.iHeartBeatInterval = rsp.iHeartBeatInterval == 0 ? 3 : rsp.iHeartBeatInterval;
            _info.tRunInfo.SessionId = rsp.lStreamSessionId;
            _info.tRunInfo.Uid = CenterInfo.Instance.UserId().lUid;
            _info.tRunInfo.iMouseType = _info.tShowInfo.iMouseType;
            _info.tExtraInfo = new GameExtraInfo();

            _startVm.ShowResumePopup();
        }

        /// <summary>
        /// Any state other than Ready, Queueing or Stopped counts as launched, including Starting,
        /// Connecting and the reconnect states.
        /// </summary>
        private bool _isGameHasLaunched()
        {
            return !(_stateMachine.IsCurrentState(GameState.Ready) ||
                    _stateMachine.IsCurrentState(GameState.Queueing) ||
                    _stateMachine.IsCurrentState(GameState.Stopped));
        }

        private bool _isGameQueueing()
        {
            return _stateMachine.IsCurrentState(GameState.Queueing);
        }

        /// <summary>
        /// Shared by live queue pushes and ResumeQueue. Pushes for another user agent, or for the
        /// session already taken into Start, are dropped before the status is examined.
        /// </summary>
        private void _processQueuePush(CloudGameQueuePushInfo notice)
        {
            // 非当前用户的推送
            if (notice.sZenteRixUA != CenterInfo.Instance.UserId().sZenteRixUA)
            {
                return;
            }

            if(notice.sQueueSessionId == _enterGameQueueSession)
            {
                return;
            }

            switch (notice.iStatus)
            {
                // The slot is available. The queue card is closed if still queueing, and the enter
                // card appears only while nothing is launched; QueueEndTime is stamped there for
                // the later confirm-time report.
                case (int) GameQueueState.Normal:
                {
                    _queueVm.UpdateRemainTime(notice.lRemainTime);

                    if (_isGameQueueing())
                    {
                        _queueVm.CloseQueueCard();
                    }

                    if (!_isGameHasLaunched())
                    {
                        _queueVm.ShowEnterCard(notice.sQueueSessionId);
                        GameStatics.QueueEndTime = DateTime.Now.Ticks;
                        TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId,
                            _info.tRunInfo.ServerIp, _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_IS_QUEUE,
                            0, "", "", "");
                    }
                    else
                    {
                        _queueVm.CloseEnterCard();
                    }

                    break;
                }
                // The rank only ever moves down: a push with a higher rank than the one shown is
                // ignored.
                case (int) GameQueueState.InQueue:
                {
                    if (notice.iRank < _queueVm.QueueRank)
                    {
                        _queueVm.UpdateRank(notice.iRank);
                    }

                    if (!_isGameQueueing() || !_isGameHasLaunched())
                    {
                        _queueVm.ShowQueueCard();
                    }

                    TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId,
                        _info.tRunInfo.ServerIp, _info.tShowInfo.recovery, (int) GameLifespanPoint.LAUNCH_WAIT_QUEUE,
                        0, "", "", "");
                    break;
                }
                // The three failure statuses share one path: leave the queue (stop request and
                // _gameEnd), close the card, alert, and report with a status-specific result.
                case (int) GameQueueState.NotInQueue:
                {
                    Logging.Impl.Info("Push:Not in queue");
                    _quitQueueState();

                    _queueVm.CloseQueueCard();
                    _showEnqueueAlertHelper("排队异常");
                    TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_QUEUE_NOTINQUEUE, _info.tShowInfo.sGameId);
                    break;
                }
                case (int) GameQueueState.GameException:
                {
                    Logging.Impl.Info("Push:Queue Exception");
                    _quitQueueState();

                    _queueVm.CloseQueueCard();
                    _showEnqueueAlertHelper("排队异常");
                    TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_QUEUE_EXCEPTION, _info.tShowInfo.sGameId);
                    break;
                }
                case (int) GameQueueState.GameTimeout:
                {
                    Logging.Impl.Info("Push:Queue HeartBeat Timeout");
                    _quitQueueState();

                    _queueVm.CloseQueueCard();
                    _showEnqueueAlertHelper("排队异常");
                    TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_QUEUE_TIMEOUT, _info.tShowInfo.sGameId);
                    break;
                }
            }
        }

        /// <summary>
        /// Sends the serialized start arguments with the enqueue request. A transport failure ends
        /// the game without an alert; a transport success goes to _processEnqueueRsp even when the
        /// business result failed.
        /// </summary>
        internal async void EnqueueREQ()
        {
            var rsp = await cloudgameui.enterCloudGameQueueAsync(new EnterCloudGameQueueReq
            {
                tId = CenterInfo.Instance.UserId(),
                sGameId = _info.tShowInfo.sGameId,
                sStartupArgs = JsonConvert.C2J(_args),
            });

            if (rsp.iSuccess == (int) TafResponseRet.TAFSUCCESS)
            {
                _processEnqueueRsp(rsp.retCode, rsp.rsp);                
            }
            else
            {
                Logging.Impl.Info("enqueue net failed!");
                _gameEnd();
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_ENQUEUE,
                   _info.tShowInfo.sGameId);
                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, "",
                    _info.tShowInfo.recovery, (int) GameLifespanPoint.LAUNCH_STEP,
                    GameLifespanEvent.GetErrorCode((int) GameLifespanPoint.LAUNCH_STEP, GameLifespanPhase.FAILURE),
                    "", "", $"Enqueue net failed! code ==> {rsp.iSuccess}");
            }
        }

        private void _showEnqueueAlertHelper(string content)
        {
            AlertPopupHelper.Raw.Title("排队异常").Content(content).Ok("确定")
                .OnOk(() =>
                {
                })
                .Show();
        }

        /// <summary>
        /// A null body means the request timed out: alert, end and report. Otherwise the session is
        /// stored before any branching, so the queue view and the heartbeat share the same id.
        /// </summary>
        private void _processEnqueueRsp(int ret, EnterCloudGameQueueRsp rsp)
        {
            if (null == rsp)
            {
                AlertPopupHelper.Raw.Title("排队异常").Content("请求超时").Ok("确定").Show();

                Logging.Impl.Error($"EnterCloudGame Error: ret=>{ret}");
                _gameEnd();
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_ENQUEUE,
                   _info.tShowInfo.sGameId);

                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, "",
                    _info.tShowInfo.recovery, (int) GameLifespanPoint.LAUNCH_STEP,
                    GameLifespanEvent.GetErrorCode((int) GameLifespanPoint.LAUNCH_STEP, GameLifespanPhase.NULL_RESPONSE),
                    "", "", "enter cloud game queue failed on null response.");
                return;
            }

            Logging.Impl.Info($"ret=>{ret}, rsp.retcode=>{rsp.iRetCode}, rsp.istatus=>{rsp.iStatus}, rsp.rank=>{rsp.iRank}");

            _queueVm.CurrentSession = rsp.sQueueSessionId;
            _queueingSession = rsp.sQueueSessionId;

            // 进排队失败
            if (ret == (int)TafResult.TAF_CGAME_ERR_ENTER_FAIL)
            {
                // The result starts as SUCCESS and stays so for COLDSTART and any code not listed,
                // so the flow report then records SUCCESS despite the failed entry.
                GameFlowResult gf = GameFlowResult.SUCCESS;
                switch (rsp.iRetCode)
                {
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_INGAME:
                        gf = GameFlowResult.FAILURE_QUEUE_INGAME;
                        break;
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_INQUEUE:
                        gf = GameFlowResult.FAILURE_QUEUE_INQUEUE;
                        break;
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_NONE:
                        gf = GameFlowResult.FAILURE_QUEUE_NONE;
                        break;
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_NOPRIVILEGE:
                        gf = GameFlowResult.FAILURE_QUEUE_NOPRIVILEGE;
                        break;
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_OTHERERR:
                        gf = GameFlowResult.FAILURE_QUEUE_UNKNOWNERR;
                        break;
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_AREA_NORES:
                        gf = GameFlowResult.FAILURE_QUEUE_AREA_NO_RESOURCE;
                        break;
                    case (int)TafCloudGameErrorCode.CLOUDGAME_ERR_COLDSTART:
                        break;
                }

                // The timeout-to-user code shows a QR popup titled "game time used up"; every
                // other code shows the server's message in the queue alert.
                if (rsp.iRetCode == (int) TafCloudGameErrorCode.CLOUDGAME_ERR_TOUSER_TIMEOUT)
                {
                    QRCodeHelper.Raw.Title("游戏时长用尽, 已退出游戏").Show(); 
                }
                else
                {
                    _showEnqueueAlertHelper(rsp.sMessage);
                }

                _quitQueueState();

                TSDBReportHelper.GameFlowResultReport((int)gf, _info.tShowInfo.sGameId);

                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId,
                    _info.tRunInfo.ServerIp, _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_STEP,
                    rsp.iRetCode, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp,
                    $"Start queue failed on 905,response message ==> {rsp.sMessage}");
                return;
            }

            switch (rsp.iStatus)
            { 
                // Immediate slot: QueueEndTime is stamped before Start, and queue_time is
                // QueueEndTime minus LaunchTime in ms, 1200 ms for a 1.2 s wait.
                case (int)GameQueueState.Normal:
                {
                    _queueVm.CloseQueueCard();
                    GameStatics.QueueEndTime = DateTime.Now.Ticks;
                    Start(rsp.sQueueSessionId);

                    long lCost = (GameStatics.QueueEndTime - GameStatics.LaunchTime) / TimeSpan.TicksPerMillisecond;
                    string sGameId = _info.tShowInfo.sGameId;
                    string sRoomId = _info.tRunInfo.RoomId;
                    TSDBReportHelper.GameLaunchTimeReport(sGameId, sRoomId, "queue_time", lCost, (int)GameLifespanPoint.LAUNCH_STEP_1_ENQUEUE);

                    TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId,
                        _info.tRunInfo.ServerIp, _info.tShowInfo.recovery, (int) GameLifespanPoint.LAUNCH_AFTER_QUEUE, 0,
                        _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");
                    break;
                }
                case (int)GameQueueState.InQueue:
                {
                    _queueVm.UpdateRank(rsp.iRank);
                    _queueVm.ShowQueueCard();

                    // The handler is attached on each InQueue response and removed by Dequeue;
                    // AutoReset keeps the 60 s heartbeat running until then.
                    _queueTimer.AutoReset = true;
                    _queueTimer.Elapsed += _onQueueTimerElapsed;
                    _queueTimer.Start();

                    var args = new QueueStartQPRC()
                    {
                        uid = $"{CenterInfo.Instance.UserId().lUid}",
                        game_id = _info.tShowInfo.sGameId,
                        game_name = _info.tShowInfo.sGame,
                        game_platform = "PC",
                        platform = "pc",
                        session_id = rsp.sQueueSessionId,
                        queuestart_time = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)
                    };
                    HiiseeReport.SendWithParams("sys/pageshow/queuestart/queue_popup", args, "用户显示排队弹窗");
                    break;
                }
                // The failure statuses mirror _processQueuePush but do not close the queue card,
                // since it was never shown for this response.
                case (int)GameQueueState.NotInQueue:
                {
                Logging.Impl.Error("Not in queue");

                _quitQueueState();

                _showEnqueueAlertHelper("排队异常");
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_QUEUE_NOTINQUEUE, _info.tShowInfo.sGameId);
                break;
                }
                case (int)GameQueueState.GameException:
                {
                Logging.Impl.Error("Queue Exception!");

                _quitQueueState();

                _showEnqueueAlertHelper("排队异常");
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_QUEUE_EXCEPTION, _info.tShowInfo.sGameId);
                break;
                }

                case (int)GameQueueState.GameTimeout:
                {
                Logging.Impl.Error("Queue Heatbeat Timeout!");

                _quitQueueState();

                _showEnqueueAlertHelper("排队异常");
                TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.FAILURE_QUEUE_TIMEOUT, _info.tShowInfo.sGameId);
                break;
                }
            }
        }

        /// <summary>
        /// Leaves the queue and tears down in a fixed order: Stopping, dequeue (timer off, pushes
        /// off, exit request), stop request for the room, Stopped, then _gameEnd. The two requests
        /// are fire-and-forget async calls.
        /// </summary>
        private void _quitQueueState()
        {

            _stateMachine.SwitchState(GameState.Stopping);
            Dequeue();

            StopGameREQ();

            _stateMachine.SwitchState(GameState.Stopped);

            _gameEnd();
        }

        internal async void DequeueREQ()
        {
            var dequeueReq = new ExitCloudGameQueueReq
            {
                tId = CenterInfo.Instance.UserId(),
                sGameId = _info.tShowInfo.sGameId
            };

            // Cleared before awaiting, so a queue heartbeat tick during the request already sees
            // no session.
            _queueingSession = "";

            var rsp = await cloudgameui.exitCloudGameQueueAsync(dequeueReq);
            if (rsp.rsp == null)
            {
                return;
            }

            Logging.Impl.Info($"ExitCloudGameQueueRsp RetCode=>{rsp.rsp.iRetCode}");
        }

        /// <summary>
        /// Sends the start request with the app id and WebSocket signalling. A null body reports a
        /// failure in the dialog; retCode 0 hands off to _processStartGameRsp; any other code
        /// updates the dialog and stops the game.
        /// </summary>
        internal async void StartGameREQ()
        {
            var startReq = new StartCloudGameReq
            {
                tId = CenterInfo.Instance.UserId(true),
                sGameId = _info.tShowInfo.sGameId,
                sStartupArgs = JsonSerializer.Serialize(_args),
                iAppId = _info.tRunInfo.AppId,
                iSignalProtocol = (int)SignalProtocolType.WebSocket,
            };

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_SEND_START_CMD, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

            // The flow continues on whatever thread the await resumes on; _processStartGameRsp
            // moves the connection steps to the UI thread itself.
            var rsp = await cloudgameui.startCloudGameAsync(startReq);
            if (rsp.rsp == null)
            {
                _startVm.UpdateGameStartResult(false, "请求开始游戏失败！");
                Logging.Impl.Info("start game net failed!");
                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                    _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH,
                    GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_SEND_START_CMD, GameLifespanPhase.NULL_RESPONSE), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "Start game failed on null response.");
            }
            else  if (rsp.retCode == 0)
            {
                        _processStartGameRsp(rsp.rsp);

                        var args = new TSStartGameRsp()
                        {
                            uid = $"{CenterInfo.Instance.UserId().lUid}",
                            game_id = _info.tShowInfo.sGameId,
                            game_name = _info.tShowInfo.sGame,
                            game_platform = "PC",
                            platform = "pc",
                            room_id = _info.tRunInfo.RoomId,
                            timestamp = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now)
                        };
                        HiiseeReport.SendWithParams("usr/time_statistics/start_game", args, "用户开启游戏");
                    TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                        _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_AFTER_SEND_START_CMD, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

                    }
            else
            {
                // With bNeedNetReq left true, Stop always sends a stop request here, even though
                // no room was assigned.
                _startVm.UpdateGameStartResult(false, rsp.rsp.sMessage);

                Stop(StopReason.StartGameFailed);
                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                    _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH,
                    GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_SEND_START_CMD, GameLifespanPhase.RETURN_ERROR), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, $"Start game failed on return code ==> {rsp.retCode}");
                Logging.Impl.Error("Start Game Failed! Msg=>" + rsp.rsp.sMessage);
            }
        }

        /// <summary>
        /// Resume path: run info was filled by ResumeGame(rsp), so it only opens the window, marks
        /// success and connects, in the same order as a fresh start.
        /// </summary>
        internal void ResumeGame()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                _playVm.CreateWnd(_info);
                _startVm.UpdateGameStartResult(true, "开始游戏成功！");
                _stateMachine.SwitchState(GameState.Connecting);
                _connectGame();
                _startSignalHeartBeat();
            });
        }

        /// <summary>
        /// Started is recorded on the calling thread at once; run info, window creation and
        /// connecting run later on the UI thread, so the window is created with the new room and
        /// server.
        /// </summary>
        private void _processStartGameRsp(StartCloudGameRsp rsp)
        {
            _stateMachine.SwitchState(GameState.Started);

            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                _info.tRunInfo.RoomId = rsp.sRoomId;
                _info.tRunInfo.ServerIp = rsp.sServerIP;
                _info.tRunInfo.ServerPort = rsp.iServerPort;
                _info.tRunInfo.iHeartBeatInterval = rsp.iHeartBeatInterval == 0 ? 3 : rsp.iHeartBeatInterval;
                _info.tRunInfo.SessionId = rsp.lStreamSessionId;
                _info.tRunInfo.Uid = CenterInfo.Instance.UserId().lUid;
                _info.tRunInfo.iMouseType = _info.tShowInfo.iMouseType;
                _info.tExtraInfo = new GameExtraInfo();
                // The province keys are optional; missing ones stay at the GameExtraInfo defaults
                // and are sent that way in the ping reports.
                if (rsp.mpReportParams.ContainsKey("user_province"))
                {
                    _info.tExtraInfo.user_province = rsp.mpReportParams["user_province"]; 
                }
                if (rsp.mpReportParams.ContainsKey("proxy_province"))
                {
                    _info.tExtraInfo.proxy_province = rsp.mpReportParams["proxy_province"];
                }
                if (rsp.mpReportParams.ContainsKey("cloud_province"))
                {
                    _info.tExtraInfo.cloud_province = rsp.mpReportParams["cloud_province"];
                }
                
                _playVm.CreateWnd(_info);
                _startVm.UpdateGameStartResult(true, "开始游戏成功！");
                // Connecting must be set before _connectGame so the connected handler sees a
                // non-reconnect state and runs login.
                _stateMachine.SwitchState(GameState.Connecting);
                _connectGame();
                _startSignalHeartBeat();
            });
        }

        /// <summary>
        /// Seconds from the server become milliseconds: an interval of 3 gives 3000 ms.
        /// </summary>
        private void _startSignalHeartBeat()
        {
            _signalHeartTimer.Interval = _info.tRunInfo.iHeartBeatInterval * 1000;
            _signalHeartTimer.AutoReset = true;
            _signalHeartTimer.Elapsed += _onSignalHeartTimerElapsed;
            _signalHeartTimer.Start();
        }

        /// <summary>
        /// Keeps the room alive with the signalling service; a failed heartbeat is only logged and
        /// does not stop the game.
        /// </summary>
        private async void _onSignalHeartTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var rsp = await cloudgameui.cloudGameHeartBeatAsync(new CloudGameHeartBeatReq
            {
                tId = CenterInfo.Instance.UserId(),
                sRoomId = _info.tRunInfo.RoomId
            });

            if (rsp.iSuccess != (int)TafResponseRet.TAFSUCCESS)
            {
                Logging.Impl.Info("Signal Heartbeat Failed!");
            }
        }

        /// <summary>
        /// Each attempt replaces the previous timeout timer. The 3 s timer only reports a timeout;
        /// it does not abort the connect. The connected or failed handler stops it.
        /// </summary>
        private void _connectGame()
        {
            _connectTimeoutTimer?.Stop();

            _connectTimeoutTimer = new Timer(3000) { AutoReset = false };
            _connectTimeoutTimer.Elapsed += (sender, args) =>
            {
                TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                    _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_NOT_FINISH,
                    GameLifespanEvent.GetErrorCode((int)GameLifespanPoint.LAUNCH_WEBSOCKET_FINISH, GameLifespanPhase.TIMEOUT), _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");
            };
            _connectTimeoutTimer.Start();

            TSDBReportHelper.GameLifeSpanStatusReport(_info.tShowInfo.sGameId, _info.tShowInfo.sSessionId, _info.tRunInfo.ServerIp,
                _info.tShowInfo.recovery, (int)GameLifespanPoint.LAUNCH_INNER_WEBSOCKET, 0, _info.tRunInfo.RoomId, _info.tRunInfo.GameIp, "");

            string connectionAddr = $"ws://{_info.tRunInfo.ServerIp}:{_info.tRunInfo.ServerPort}";
            _channel.Connect(connectionAddr);
        }

        /// <summary>
        /// Fire-and-forget stop for the current room; the result is only logged, and a null body is
        /// handled by the null-conditional message.
        /// </summary>
        internal async void StopGameREQ()
        {
            var req = new StopCloudGameReq
            {
                tId = CenterInfo.Instance.UserId(),
                sRoomId = _info.tRunInfo.RoomId
            };

            var rsp = await cloudgameui.stopCloudGameAsync(req);
            Logging.Impl.Info(rsp.iSuccess == (int)TafResponseRet.TAFSUCCESS ? $"StopCloudGame roomid=>{req.sRoomId}; message => {rsp.rsp?.sMessage}" : "stop game net failed!");
        }
        #endregion

        /// <summary>
        /// Stops only the two heartbeat timers; StopGame stops the pull, signal and retry timers
        /// itself.
        /// </summary>
        private void _stopTimer()
        {
            _cloudHeartTimer?.Stop();
            _proxyHeartTimer?.Stop();
        }

        /// <summary>
        /// Stops every activity before the state reaches Stopped, so no timer can report or resend
        /// while teardown runs. Pull timeout and retries stop before the channel disconnects, so
        /// their handlers cannot act on a closed channel.
        /// </summary>
        internal void StopGame(StopReason reason, bool bNeedNetReq = true)
        {
            Logging.Impl.Info($"Stopping Cloud Game! game=>{_info.tShowInfo?.sDesc}, reason=>{reason}");

            _stateMachine.SwitchState(GameState.Stopping);
            _recvPullTimeoutTimer.Stop();

            _signalHeartTimer.Stop();

            _retryHelloTimer.Stop();
            _channel?.Disconnect();

            _stopTimer();

            // Even with bNeedNetReq false, a known room id still gets a stop request; only an
            // empty room id with false skips it.
            if (bNeedNetReq || !string.IsNullOrEmpty(_info.tRunInfo.RoomId))
            {
                StopGameREQ();
            }

            _stateMachine.SwitchState(GameState.Stopped);

            _gameEnd();
        }




        /// <summary>
        /// Producer-consumer queue for raw TS strings: the player callback adds and the background
        /// thread takes.
        /// </summary>
        private readonly BlockingCollection<string> vTsStringList = new BlockingCollection<string>();
        /// <summary>
        /// Guards vTsReportCache and vClientSignalDelay, which the parser thread writes and the 5 s
        /// report timer drains.
        /// </summary>
        private readonly object objTsLock = new object();
        private readonly List<TsReportItem> vTsReportCache = new List<TsReportItem>();
        private readonly List<int> vClientSignalDelay = new List<int>();

        /// <summary>
        /// Throttles play view delay updates to at most one per second.
        /// </summary>
        private DateTime last_update_netdelay_time_ = DateTime.Now;

        #region Get TS Info 
        /// <summary>
        /// Runs on the player's callback thread; after CompleteAdding the Add throws and the string
        /// is dropped.
        /// </summary>
        private void OnUpdateTsInfoAction(string sTS)
        {
            try
            {
                vTsStringList.Add(sTS);
            }
            catch { }
        }

        #region getTimeStamp
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);
        /// <summary>
        /// Current high-resolution time in ms: counter × 1000 ÷ frequency. With frequency
        /// 10,000,000 and counter 123,456,789,000 this gives 12,345,678. A non-positive reading
        /// returns -1. The int cast keeps only the low 32 bits once the value passes int.MaxValue.
        /// </summary>
        private int GetCurrentTimestamp()
        {
            try
            {
                long Freq;
                QueryPerformanceFrequency(out Freq);

                long Time;
                QueryPerformanceCounter(out Time);
                if (Freq <= 0 || Time <= 0)
                {
                    Logging.Impl.Exception("param error!");
                    return -1;
                }

                return (int)(Time * 1000 / Freq);
            }
            catch { }

            return -1;
        }
        #endregion
        // 开启计时器
        private void _startTsTimer()
        {
            try
            {
                // The 500 ms timer sends client timestamps and the 5 s timer aggregates and
                // reports; the parser thread is background so it does not keep the process alive.
                tsInfoTimer = new System.Timers.Timer();
                tsInfoTimer.Interval = 500;
                tsInfoTimer.Elapsed += TsInfoTimer_Elapsed;
                tsInfoTimer.Start();

                tsReportTimer = new System.Timers.Timer();
                tsReportTimer.Interval = 5000;
                tsReportTimer.Elapsed += TsReportTimer_Elapsed;
                tsReportTimer.Start();

                var tsStringThread = new Thread(_tsStringThreadHandler) { IsBackground = true };
                tsStringThread.Start();
            }
            catch { }
        }

        /// <summary>
        /// Blocks in TryTake until a string arrives. After CompleteAdding and once the queue is
        /// empty, TryTake returns false and IsCompleted ends the loop. A parse exception escapes to
        /// the outer catch and also ends the thread.
        /// </summary>
        private void _tsStringThreadHandler()
        {
            try
            {
                while (!vTsStringList.IsCompleted)
                {

                    if (vTsStringList.TryTake(out var tsString, Timeout.Infinite))
                    {
                        if (tsString != null)
                        {
                            // The expected form is "id:ts#id:ts". Pieces without exactly one colon
                            // are skipped, and a repeated id keeps its first value:
                            // "20:1000#21:1005#20:2000" yields {20:1000, 21:1005}.
                            var arr = tsString.Split("#");
                            if (arr == null)
                            {
                                return;
                            }

                            Dictionary<int, long> dictIdTs = new Dictionary<int, long>();
                            foreach (var v in arr)
                            {
                                var item = v.Split(":");
                                if (item != null && item.Count() == 2)
                                {
                                    int id = int.Parse(item[0]);
                                    long ts = long.Parse(item[1]);
                                    if (!dictIdTs.ContainsKey(id))
                                    {
                                        dictIdTs.Add(id, ts);
                                    }
                                }
                            }

                            // A fresh item defines which id pairs are measured; each entry gets
                            // id1 minus id2, or -1 when either id is missing.
                            TsReportItem reportItem = new TsReportItem();
                            foreach (var v in reportItem.vTsInfoList)
                            {
                                v.lTs = _getTsTime(dictIdTs, v.iId1, v.iId2, v.sTargetName);
                            }

                            // 信令时延
                            // ⑨ - ⑩ - ① + ②  ⑨ = 第一次窗体可见的时间 ⑩ = 安卓应用初始化成功的时间 ①=发送第一个信令的时间 ②=收到第一个信令应答的时间
                            if (dictIdTs.ContainsKey(23) && dictIdTs.ContainsKey(46) &&
                                dictIdTs.ContainsKey(45) && dictIdTs.ContainsKey(20) && 
                                dictIdTs.ContainsKey(65) && dictIdTs.ContainsKey(66))
                            {
                                // Computed only when all six ids are present. With 23=500, 46=300,
                                // 45=280, 20=100, 65=150 and 66=140 it is 520 - 110 = 410.
                                reportItem.lSignalDelay = dictIdTs[23] + dictIdTs[46] - dictIdTs[45] - (dictIdTs[20] + dictIdTs[65] - dictIdTs[66]);
                            }


                            // netdelay
                            if (reportItem.vTsInfoList.Count > 1)
                            {
                                // The first pair's difference is taken as the net delay whenever
                                // the item has more than one pair; a -1 there is ignored by
                                // _onUpdateNetDelay.
                                var netdelay = reportItem.vTsInfoList[0].lTs;
                                _onUpdateNetDelay(netdelay);
                            }


                            // The item is cached even when some pairs are -1; the report timer
                            // leaves non-positive values out of the averages.
                            lock (objTsLock)
                            {
                                vTsReportCache.Add(reportItem);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Clamps to 60000 ms (75000 becomes 60000), ignores values below 1, and skips updates
        /// within one second of the last accepted one.
        /// </summary>
        private void _onUpdateNetDelay(long netDelay)
        {
            netDelay = netDelay > 60000 ? 60000 : netDelay;
            if (netDelay < 1)
            {
                return;
            }

            if (DateTime.Now - last_update_netdelay_time_ <= TimeSpan.FromSeconds(1))
            {
                return;
            }
            last_update_netdelay_time_ = DateTime.Now;

            _playVm.NetDelay = netDelay;
        }

        private long _getTsTime(Dictionary<int, long> dictIdTs, int id1, int id2, string sTSName)
        {
            try
            {
                bool bHave1 = dictIdTs.ContainsKey(id1);
                bool bHave2 = dictIdTs.ContainsKey(id2);
                // Both ids are needed; otherwise -1 marks the pair as missing.
                if (bHave1 && bHave2)
                {
                    return dictIdTs[id1] - dictIdTs[id2];
                }

                return -1;
            }
            catch { }
            return -1;
        }

        // 信令计时
        private void TsInfoTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Every 500 ms, sends ids 20 and 21 stamped with two consecutive readings from the
            // same clock. A non-positive reading is traced but still sent.
            try
            {
                ST_TSINFO_VEC vecTSinfo = new ST_TSINFO_VEC();
                // 客户端信令
                ST_TSINFO item1 = new ST_TSINFO();
                item1.id = 20;
                item1.ts = GetCurrentTimestamp();
                if (item1.ts <= 0)
                {
                    System.Diagnostics.Trace.WriteLine($"item1 ts error! ts=>{item1.ts}");
                }

                ST_TSINFO item2 = new ST_TSINFO();
                item2.id = 21;
                item2.ts = GetCurrentTimestamp();
                if (item2.ts <= 0)
                {
                    System.Diagnostics.Trace.WriteLine($"item2 ts error! ts=>{item2.ts}");
                }

                vecTSinfo.infos = new List<ST_TSINFO>();
                vecTSinfo.infos.Add(item1);
                vecTSinfo.infos.Add(item2);

                _channel.SendProtocolPack(ProtocolId.PROTOCOL_TSINFO, "", JceSerialize.ToBytes(vecTSinfo));

            }
            catch { }
        }

        private void TsReportTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                List<TsReportItem> tmpTSReportCache = null;
                List<int> tmpClientSignalDelay = null;
                // 获取原有缓存，清除当前缓存
                lock (objTsLock)
                {
                    // Nothing is reported for a window with no parsed items, and in that case
                    // vClientSignalDelay is left uncleared.
                    if (vTsReportCache.Count <= 0)
                    {
                        return;
                    }
                    // Copies and clears under the lock so the parser thread can keep adding while
                    // the aggregation below runs unlocked.
                    tmpTSReportCache = new List<TsReportItem>(vTsReportCache);
                    vTsReportCache.Clear();

                    tmpClientSignalDelay = new List<int>(vClientSignalDelay);
                    vClientSignalDelay.Clear();
                }

                // Max and min start from a fresh item's values and include -1 entries; averages
                // use only positive values. Values 40, -1 and 60 average 50 with a count of 2.
                TsReportItem itemMax = new TsReportItem();
                TsReportItem itemMin = new TsReportItem();
                TsReportItem itemAvg = new TsReportItem();

                List<int> vCount = new List<int>();
                for (int i = 0; i < itemAvg.vTsInfoList.Count; i++)
                {
                    vCount.Add(0);
                }

                int iClientSignalCount = 0;
                foreach (var v in tmpTSReportCache)
                {
                    for (int i = 0; i < v.vTsInfoList.Count; i++)
                    {
                        itemMax.vTsInfoList[i].lTs = Math.Max(v.vTsInfoList[i].lTs, itemMax.vTsInfoList[i].lTs);
                        itemMin.vTsInfoList[i].lTs = Math.Min(v.vTsInfoList[i].lTs, itemMin.vTsInfoList[i].lTs);
                        // The count is kept per index, so each pair is averaged over the items
                        // where it was measured.
                        if (v.vTsInfoList[i].lTs > 0)
                        {
                            itemAvg.vTsInfoList[i].lTs = itemAvg.vTsInfoList[i].lTs + v.vTsInfoList[i].lTs;
                            vCount[i] = vCount[i] + 1;
                        }
                    }

                    itemMax.lSignalDelay = Math.Max(v.lSignalDelay, itemMax.lSignalDelay);
                    itemMin.lSignalDelay = Math.Min(v.lSignalDelay, itemMin.lSignalDelay);
                    // Signal delay follows the same rule: max and min see every value, the average
                    // only positive ones.
                    if (v.lSignalDelay > 0)
                    {
                        itemAvg.lSignalDelay = itemAvg.lSignalDelay + v.lSignalDelay;
                        iClientSignalCount++;
                    }
                }

                for (int i = 0; i < vCount.Count; i++)
                {
                    if (vCount[i] > 0)
                    {
                        itemAvg.vTsInfoList[i].lTs = itemAvg.vTsInfoList[i].lTs / vCount[i];
                    }
                }

                if (iClientSignalCount > 0)
                {
                    itemAvg.lSignalDelay = itemAvg.lSignalDelay / iClientSignalCount;
                }

                // Client signal delays are averaged over all copied values, including zero and
                // negatives.
                foreach (var v in tmpClientSignalDelay)
                {
                    itemMax.lClientSignalDelay = Math.Max(v, itemMax.lClientSignalDelay);
                    itemMin.lClientSignalDelay = Math.Min(v, itemMin.lClientSignalDelay);
                    itemAvg.lClientSignalDelay = itemAvg.lClientSignalDelay + v;
                }

                if (tmpClientSignalDelay.Count > 0)
                {
                    itemAvg.lClientSignalDelay = itemAvg.lClientSignalDelay / tmpClientSignalDelay.Count;
                }

                _reportTSInfo(itemAvg, itemMax, itemMin);
            }
            catch { }
        }

        /// <summary>
        /// Builds one quality report: Avg, Max and Min keys for each pair's target name plus the
        /// six signal delay keys. A repeated target name makes Dictionary.Add throw, and the catch
        /// then drops the whole report.
        /// </summary>
        private void _reportTSInfo(TsReportItem itemAvg, TsReportItem itemMax, TsReportItem itemMin)
        {
            try
            {
                RealTimeQuotaReportMultipleDimAndFiled report = new RealTimeQuotaReportMultipleDimAndFiled();
                report.sReportType = "quality";
                report.sReportModule = "CP.TS";
                report.DimsKeyValue = new Dictionary<string, string>();
                for (int i = 0; i < itemAvg.vTsInfoList.Count; i++)
                {
                    report.DimsKeyValue.Add(itemAvg.vTsInfoList[i].sTargetName + "Avg", itemAvg.vTsInfoList[i].lTs.ToString());
                    report.DimsKeyValue.Add(itemMax.vTsInfoList[i].sTargetName + "Max", itemMax.vTsInfoList[i].lTs.ToString());
                    report.DimsKeyValue.Add(itemMin.vTsInfoList[i].sTargetName + "Min", itemMin.vTsInfoList[i].lTs.ToString());
                }
                report.DimsKeyValue.Add("SignalDelayAvg", itemAvg.lSignalDelay.ToString());
                report.DimsKeyValue.Add("SignalDelayMax", itemMax.lSignalDelay.ToString());
                report.DimsKeyValue.Add("SignalDelayMin", itemMin.lSignalDelay.ToString());
                report.DimsKeyValue.Add("ClientSignalDelayAvg", itemAvg.lClientSignalDelay.ToString());
                report.DimsKeyValue.Add("ClientSignalDelayMax", itemMax.lClientSignalDelay.ToString());
                report.DimsKeyValue.Add("ClientSignalDelayMin", itemMin.lClientSignalDelay.ToString());
                
                QuotaReportProxy.RealTimeMultipleDimAndFiledReport(report);
            }
            catch {}
        }

        #endregion
    }
}
