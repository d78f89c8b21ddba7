/*
 * Drives one cloud-game play session and its optional live broadcast from the game window. It
 * launches a helper player process and talks to it over a randomly named pipe (_ep). Each pipe
 * message is a ProtocolPacket that is routed by cmd through _pipeEvents to one handler. Requests
 * to the game server, such as encode parameters, gamepad input, archive selection and cursor
 * queries, go through IGameOpration. The expected order is construction, then CreateWnd (which
 * fills tGameInfo), then StartPlayer, then a PlayEventNotice that leads to LoadCompleted and hides
 * the load page. Timers drive the load progress, idle kick, trial countdown, network check, chat
 * batching and live heartbeat, and _bGameQuited under _gameQuitedLock lets only the first of the
 * network-loss, idle-kick and trial-end paths run its quit flow.
 */
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using ZenterixFX.NetService;
using ZenterixFX.NetService.Net;
using ZenterixFX.UILibrary.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using CloudGame;
using CP.IPC;
using CP.IPC.Protocol;
using CP.MainFrame.Module.Game;
using CP.MainFrame.Module.Game.Control;
using CP.MainFrame.Module.Game.Interface;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Play.Model;
using CP.MainFrame.Module.Public;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Module.Public.Settings;
using CP.MainFrame.Remote;
using CP.MainFrame.Taf;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Utility;
using ZENTERIX;
using JceSerialize = CP.IPC.JceSerialize;

namespace CP.MainFrame.Module.Play.ViewModel
{
    internal partial class PlayVM : ViewModelBase
    {
        /// <summary>
        /// Interval in milliseconds. ShowSwitchRateTip stops and restarts this timer, so the two
        /// seconds count from the most recent tip, and its Elapsed handler only hides the tip.
        /// </summary>
        private readonly Timer _switchRateLevelTipTimer = new Timer(2000);
        /// <summary>
        /// Last frame rate the helper process reported over the pipe, written by OnUpdateFPSEvent.
        /// </summary>
        private uint _fps;
        /// <summary>
        /// Placeholder shown until the constructor copies the running application version from
        /// CenterInfo.
        /// </summary>
        private string _sAppVersion = "1.0.0.0";
        private bool _bShowNetTip;
        private long _netDelay;
        private bool _bTest;
        private bool show_debug_;
        private long user_id_;
        private string room_id_;
        private string cloud_server_ip_;
        private string cloud_server_env_;

        /// <summary>
        /// Current picture quality. It starts at MEDIUM, so ConvertBitrateLevel gives 8000 and
        /// StartPlayer passes an initial bitrate of 8000 * 1000 = 8,000,000 to the helper.
        /// </summary>
        private RateLevel _rateLevel = RateLevel.MEDIUM;

        /// <summary>
        /// Mirrors LocalGameControlSettings.AlwaysShowNetDelay. The settings object is saved when
        /// the game window finally closes.
        /// </summary>
        private bool _alwaysShowNetDelay;

        private bool _bIsDropDown = true;

        /// <summary>
        /// Starts false, so the first codec response that gets through OnChangeAvCodeResponse
        /// changes quality without showing the success tip. That response is usually the one the
        /// recommended-bitrate request in OnUpdateAVConfig triggers. Later responses show the tip.
        /// </summary>
        private bool bNeedShowTip;

        private bool _bShowSwitchRateTip;

        private string _sRateTip;

        private bool _bIsDragging;

        private string _sUpArrow;
        private string _sDownArrow;

        /// <summary>
        /// Display scaling mode. It reaches the helper as a startup argument in StartPlayer, and
        /// the setter sends it again whenever it changes while the pipe is connected.
        /// </summary>
        private ResolutionType _ResType = ResolutionType.YCMEDIA_VIDEORATIOMODE_ASPECT_FIT;

        private bool _isPCToolBarOpen;

        private string _gameTip = "";

        /// <summary>
        /// Chat and system messages bound to the barrage view. OnMsgChatElapsed appends batches and
        /// cuts the oldest 1200 when the count passes 1200.
        /// </summary>
        private ObservableCollection<PublicMsg> _vPublicMsg = new ObservableCollection<PublicMsg>();

        /// <summary>
        /// True from _onBeginLiveSuccess until EndLive. It decides whether the chat timer restarts,
        /// whether push handlers stay registered, and whether exit paths must end the broadcast
        /// first.
        /// </summary>
        private bool _beingLive;

        private string _sAttendee = "";

        private bool _CanGoNewMsg;

        private bool _IsAutoScrollEnd = true;

        private bool _bIsShowBarrage = true;

        private bool _bIsMicOpen = true;

        /// <summary>
        /// A DispatcherTimer, so its Tick runs on the UI thread and can set the bound gameTip
        /// directly. It rotates loading tips every three seconds.
        /// </summary>
        private readonly DispatcherTimer _showTipTimer = new DispatcherTimer();

        /// <summary>
        /// Loading tips. GetCloudGameConfigInfoRequest replaces the whole list on the UI thread, so
        /// the Tick handler never sees a list that is half filled.
        /// </summary>
        private List<string> _gameTips = new List<string>();

        /// <summary>
        /// Polls local connectivity every five seconds from the constructor onward. It is
        /// unsubscribed only when the game window closes through the manual path.
        /// </summary>
        private readonly Timer _netTimer = new Timer(5000);

        private long _iRemainSec;

        private long _iRemainMin;

        /// <summary>
        /// Invoked on the UI thread once for each chat message that InsertMessage queues, before
        /// the batch appears in vPublicMsg.
        /// </summary>
        public Action NewMsgAct;

        private int _tipIndex;

        /// <summary>
        /// The code treats the value 1 as a timed trial. That value starts the countdown in
        /// StartPlayer, picks the trial-ended exit code, and posts remaining trial time when the
        /// session ends.
        /// </summary>
        private int _iTrialType;

        public Action<CloudCursorData> UpdateCursorAct;

        private bool _bShowLastOneMinRemain;

        private bool _bShowPastTenMinRemain;

        /// <summary>
        /// Maps the int value of a ProtocolID to the handler for pipe packets with that cmd.
        /// AddPipeAction combines repeated registrations into one multicast delegate.
        /// </summary>
        private readonly ConcurrentDictionary<int, ProtocolEventDelegate> _pipeEvents =
            new ConcurrentDictionary<int, ProtocolEventDelegate>();

        /// <summary>
        /// Guards _vMsgCache and _msgCount. InsertMessage fills the queue from push callbacks, and
        /// MakeupMessage drains it on the chat timer thread.
        /// </summary>
        private readonly object _msgLock = new object();

        private readonly Queue<MessageNotice> _vMsgCache = new Queue<MessageNotice>();

        /// <summary>
        /// Guards _vSysMsgCache, which InsertSystemMsg fills and MakeupSystemMsg drains.
        /// </summary>
        private readonly object _sysMsgLock = new object();

        private readonly Queue<SystemMsgItem> _vSysMsgCache = new Queue<SystemMsgItem>();

        /// <summary>
        /// A 120 ms batch tick. Its handler stops it at entry and restarts it only while live, so
        /// no two batches overlap.
        /// </summary>
        private readonly Timer _msgChatTimer = new Timer(120);

        /// <summary>
        /// Decrements iRemainSec once per second for trial sessions. StartPlayer starts it only
        /// when iTrialType is 1.
        /// </summary>
        private readonly Timer _trialCountDownTimer = new Timer(1000);

        /// <summary>
        /// The play window. It is null until CreateWnd and is set back to null by the Closing
        /// handler once a manual close goes through.
        /// </summary>
        private GameWnd _gameWnd;

        private readonly IGameOpration _op;

        /// <summary>
        /// Named-pipe endpoint the helper process connects to, using _pipeName from its command
        /// line.
        /// </summary>
        private readonly EndPoint _ep;

        /// <summary>
        /// Random name of three dot-separated numeric parts, built once per view model, so two
        /// sessions running at the same time do not share a pipe.
        /// </summary>
        private readonly string _pipeName;

        /// <summary>
        /// Guards _bGameQuited. The network-loss, idle-kick and trial-end paths test and set the
        /// flag under this lock, so whichever runs first owns the quit popup.
        /// </summary>
        private readonly object _gameQuitedLock = new object();

        /// <summary>
        /// Sent as local_version in every cursor query.
        /// </summary>
        public long _lastCursorVersion;

        /// <summary>
        /// Pre-incremented before each cursor query, so the first request carries sn = 1 and each
        /// later one a new number.
        /// </summary>
        private int _sn;

        /// <summary>
        /// While false, the window's Closing handler cancels the close and asks the user to
        /// confirm. Every programmatic close path sets it to true before closing the window.
        /// </summary>
        private bool _bManualClose;

        /// <summary>
        /// Set by LoadCompleted or by a failing PlayEventNotice. It stops LoadCompleted from
        /// running twice, and Exit uses it to choose between the exit-while-pulling and normal-exit
        /// codes.
        /// </summary>
        private bool _bLoadCompleted;

        /// <summary>
        /// Makes the live settings window open only after the first successful announcement fetch
        /// of this view model.
        /// </summary>
        private bool bFirstShowSetting = true;

        /// <summary>
        /// Number of chat messages received since the current broadcast began. _onBeginLiveSuccess
        /// resets it, and the summary window shows it.
        /// </summary>
        private long _msgCount;

        private string _sSummaryAttendee = "";

        private string _sSummaryMsgCnt = "";

        private string _sLiveUrl = "";

        private string _sLiveName = "";

        private string _sLiveDesc = "";

        private int _iOpacity = 100;

        /// <summary>
        /// Drives the load bar up one step every 70 ms, stopping at _iThreshold, until the stream
        /// is actually pulled.
        /// </summary>
        private readonly Timer _loadTimer = new Timer(70);

        /// <summary>
        /// After LoadCompleted, moves the load bar from wherever it stopped up to 100, one step
        /// every 30 ms, then hides the load page.
        /// </summary>
        private readonly Timer _processTimer = new Timer(30);

        /// <summary>
        /// Trial length in seconds from the game info. iRemainMin and Exit use it to work out how
        /// many minutes were used.
        /// </summary>
        private long _totalTrialSec;

        /// <summary>
        /// Server-recommended video bitrate in bits per second, taken from AVConfig in kbps times
        /// 1000. Zero means no recommendation has arrived yet.
        /// </summary>
        private int _recommendBitrate;

        private bool _bGameQuited;

        /// <summary>
        /// Bit tested against the flags that InternetGetConnectedState writes out. Either this bit
        /// or the LAN bit counts as online.
        /// </summary>
        private const int INTERNET_CONNECTION_MODEM = 1;

        private const int INTERNET_CONNECTION_LAN = 2;

        /// <summary>
        /// Point where the fake load progress pauses. _initLoadPageTimer sets it to 70 + Next(0,
        /// 20), which is 70 to 89.
        /// </summary>
        private int _iThreshold;

        private bool _bShowLoadPage;

        private int _iLoadProcess;

        /// <summary>
        /// Idle timer. ResetKickCount restarts it, and if it expires without input the 30-second
        /// kick countdown begins.
        /// </summary>
        private readonly Timer _freeKickTipTimer = new Timer();

        private readonly Timer _kickTimer = new Timer(1000);

        private int _kickCountDown;

        private bool _showKickTip;

        private ObservableCollection<ArchiveInfo> _archiveList = new ObservableCollection<ArchiveInfo>();

        public Action<string> UpdateTsInfoAction;

        /// <summary>
        /// Maps the cloud game id to the id that the begin-live request expects. It is null until
        /// _getCloudGameMappingInfoREQ succeeds, and in that case the request sends 0.
        /// </summary>
        private Dictionary<string, int> _cgToZenterixGameIdMap;

        private DelegateCommand _cmdManageDataClicked;

        private DelegateCommand _cmdDeleteDataClicked;

        private DelegateCommand _cmdLoadDataClicked;

        /// <summary>
        /// Native handle of the host window, captured in OnHostLoaded and handed to the input hook
        /// in StartListening.
        /// </summary>
        private IntPtr host_ = IntPtr.Zero;

        /// <summary>
        /// Gamepads keyed by the local InstanceID from the input hook. Each entry maps to the
        /// serial number that the server uses in gamepad events.
        /// </summary>
        private ConcurrentDictionary<int, Game.Control.Joystick> joysticks_ = new ConcurrentDictionary<int, Game.Control.Joystick>();

        /// <summary>
        /// left_, top_, width_ and height_ hold the video rectangle last reported by
        /// VideoSizeChanged. StartListening passes them to the input hook.
        /// </summary>
        private uint left_;

        private uint top_;

        private uint width_;

        private uint height_;

        /// <summary>
        /// Counts Escape KeyDown events while the key is held, including auto-repeats. KeyUp resets
        /// it to zero.
        /// </summary>
        private int esc_count_;

        /// <summary>
        /// Available play time in seconds from the time-limit push. RemainHours and RemainMinutes
        /// are derived from it.
        /// </summary>
        private long _timeRemain;

        private bool isLastOneMin;

        private bool isLastTenMin;

        /// <summary>
        /// Live heartbeat every 20 seconds. EndLive disposes it and sets it to null, and
        /// _onBeginLiveSuccess creates a new one when it is null.
        /// </summary>
        private Timer _liveHeartTimer = new Timer(20000);

        private long _remainHours;

        private long _remainMinutes;

        private bool _showTrial;

        /// <summary>
        /// Latches once the ten-minute warning has shown, so later time-limit pushes inside the 60
        /// to 600 second window do not open the popup again.
        /// </summary>
        private bool _showTenMinTip;

        /// <summary>
        /// Win32 connectivity query. It returns false when there is no connection and writes
        /// connection-type bits into dwFlag.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        public uint FPS
        {
            get => _fps;
            set { Set(nameof(FPS), ref _fps, value); }
        }

        public string sAppVersion
        {
            get => _sAppVersion;
            set => Set(nameof(sAppVersion), ref _sAppVersion, value);
        }

        public bool bShowNetTip
        {
            get => _bShowNetTip;
            set => Set(nameof(bShowNetTip), ref _bShowNetTip, value);
        }

        public long NetDelay
        {
            get => _netDelay;
            set => Set(nameof(NetDelay), ref _netDelay, value);
        }

        public bool bTest
        {
            get => _bTest;
            set => Set(nameof(bTest), ref _bTest, value);
        }

        public bool ShowDebug
        {
            get => show_debug_;
            set => Set(nameof(ShowDebug), ref show_debug_, value);
        }

        public long UserID
        {
            get => user_id_;
            set => Set(nameof(UserID), ref user_id_, value);
        }

        public string RoomID
        {
            get => room_id_;
            set => Set(nameof(RoomID), ref room_id_, value);
        }

        public string CloudServerIp
        {
            get => cloud_server_ip_;
            set => Set(nameof(CloudServerIp), ref cloud_server_ip_, value);
        }

        public string CloudServerEnv
        {
            get => cloud_server_env_;
            set => Set(nameof(CloudServerEnv), ref cloud_server_env_, value);
        }

        /// <summary>
        /// The setter writes through to LocalGameControlSettings before it raises the change. The
        /// constructor reads the stored value and assigns it here, which writes the same value
        /// back.
        /// </summary>
        public bool AlwaysShowNetDelay
        {
            get => _alwaysShowNetDelay;
            set
            {
                LocalGameControlSettings.Instance.AlwaysShowNetDelay = value;
                Set(nameof(AlwaysShowNetDelay), ref _alwaysShowNetDelay, value);
            }
        }

        public RateLevel rateLevel
        {
            get => _rateLevel;
            set => Set(nameof(rateLevel), ref _rateLevel, value);
        }

        public bool bShowSwitchRateTip
        {
            get => _bShowSwitchRateTip;
            set => Set(nameof(bShowSwitchRateTip), ref _bShowSwitchRateTip, value);
        }

        public string sRateTip
        {
            get => _sRateTip;
            set => Set(nameof(sRateTip), ref _sRateTip, value);
        }

        public bool bIsDropDown
        {
            get => _bIsDropDown;
            set => Set(nameof(bIsDropDown), ref _bIsDropDown, value);
        }

        public bool bIsDragging
        {
            get => _bIsDragging;
            set => Set(nameof(bIsDragging), ref _bIsDragging, value);
        }

        public string sUpArrow
        {
            get => _sUpArrow;
            set => Set(nameof(sUpArrow), ref _sUpArrow, value);
        }

        public string sDownArrow
        {
            get => _sDownArrow;
            set => Set(nameof(sDownArrow), ref _sDownArrow, value);
        }

        /// <summary>
        /// A change is sent to the helper only while the pipe is connected, always with a fixed
        /// 16:9 ratio. Before connection the helper learns the value from the StartPlayer arguments
        /// instead.
        /// </summary>
        public ResolutionType ResType
        {
            get => _ResType;
            set
            {
                Set(nameof(ResType), ref _ResType, value);
                if (_ep.IsConnected)
                    SendProtocolMessage(ProtocolID.UpdateResolutionType,
                        JceSerialize.ToBytes(new UpdateResolutionType { type = (int)_ResType, ratio = 16.0 / 9 }));
            }
        }

        internal LiveInfo tLiveInfo { get; set; }

        public bool bShowLastOneMinRemain
        {
            get => _bShowLastOneMinRemain;
            set => Set(nameof(bShowLastOneMinRemain), ref _bShowLastOneMinRemain, value);
        }

        public bool bShowPastTenMinRemain
        {
            get => _bShowPastTenMinRemain;
            set => Set(nameof(bShowPastTenMinRemain), ref _bShowPastTenMinRemain, value);
        }

        public string gameTip
        {
            get => _gameTip;
            set => Set(nameof(gameTip), ref _gameTip, value);
        }

        public bool IsPCToolBarOpen
        {
            get => _isPCToolBarOpen;
            set => Set(nameof(IsPCToolBarOpen), ref _isPCToolBarOpen, value);
        }

        public ObservableCollection<PublicMsg> vPublicMsg
        {
            get => _vPublicMsg;
            set => Set(nameof(vPublicMsg), ref _vPublicMsg, value);
        }

        public bool BeingLive
        {
            get => _beingLive;
            set => Set(nameof(BeingLive), ref _beingLive, value);
        }

        public string sAttendee
        {
            get => _sAttendee;
            set => Set(nameof(sAttendee), ref _sAttendee, value);
        }

        public bool CanGoNewMsg
        {
            get => _CanGoNewMsg;
            set => Set(nameof(CanGoNewMsg), ref _CanGoNewMsg, value);
        }

        public bool IsAutoScrollEnd
        {
            get => _IsAutoScrollEnd;
            set => Set(nameof(IsAutoScrollEnd), ref _IsAutoScrollEnd, value);
        }

        public bool bIsShowBarrage
        {
            get => _bIsShowBarrage;
            set => Set(nameof(bIsShowBarrage), ref _bIsShowBarrage, value);
        }

        public bool bIsMicOpen
        {
            get => _bIsMicOpen;
            set => Set(nameof(bIsMicOpen), ref _bIsMicOpen, value);
        }

        /// <summary>
        /// Each set also recomputes iRemainMin by integer division, for example 125 seconds gives 2
        /// minutes. That in turn updates the one-minute and ten-minutes-used flags.
        /// </summary>
        public long iRemainSec
        {
            get => _iRemainSec;
            set
            {
                Set(nameof(iRemainSec), ref _iRemainSec, value);
                iRemainMin = value / 60;
            }
        }

        /// <summary>
        /// At 0 remaining minutes it raises the last-minute flag and clears the other. Otherwise it
        /// raises the past-ten flag when used minutes equal exactly 10. For example, a total of
        /// 1800 seconds with 1199 remaining gives (1800 - 1199) / 60 = 10.
        /// </summary>
        public long iRemainMin
        {
            get => _iRemainMin;
            set
            {
                Set(nameof(iRemainMin), ref _iRemainMin, value);
                var nUsedMin = (_totalTrialSec - iRemainSec) / 60;
                if (_iRemainMin == 0)
                {
                    bShowLastOneMinRemain = true;
                    bShowPastTenMinRemain = false;
                    return;
                }

                if (nUsedMin == 10)
                {
                    bShowLastOneMinRemain = false;
                    bShowPastTenMinRemain = true;
                }
            }
        }

        public int iTrialType
        {
            get => _iTrialType;
            set => Set(nameof(iTrialType), ref _iTrialType, value);
        }

        public Action<byte[]> OnChangeAvCodeRes { get; protected set; }

        internal GameInfo tGameInfo { get; set; }

        /// <summary>
        /// Only wires the handler. StartPlayer starts the timer, and only for trial sessions.
        /// </summary>
        private void _initTrialCountDownTimer()
        {
            _trialCountDownTimer.Interval = 1000;
            _trialCountDownTimer.Elapsed += OnTrialCountDownElapsed;
        }

        /// <summary>
        /// Reads trial data and the app config, starts the network check, wires timers, creates the
        /// pipe endpoint with its handlers, and sets up the input delegates. The whole body runs
        /// inside one catch-all.
        /// </summary>
        internal PlayVM(IGameOpration op)
        {
            try
            {
                _op = op;
                iTrialType = _op.GetGameInfo().tShowInfo.iTrialType;
                // Assignment runs right to left, so _totalTrialSec is stored before the iRemainSec
                // setter runs. Its cascade then sees used minutes = 0.
                iRemainSec = _totalTrialSec = _op.GetGameInfo().tTrialInfo.iTrialTime;
                // Callback attached to every encode-parameters request, from ChangeRate and from
                // OnUpdateAVConfig.
                OnChangeAvCodeRes += OnChangeAvCodeResponse;
                bTest = MsgServer.AppConfig.test_env;
                ShowDebug = MsgServer.AppConfig.show_top_info;
                UserID = CenterInfo.Instance.UserId().lUid;
                sAppVersion = CenterInfo.Instance.sAppVersion;
                AlwaysShowNetDelay = LocalGameControlSettings.Instance.AlwaysShowNetDelay;
                // Connectivity polling begins here, before any window exists. A lost connection
                // can therefore show the quit popup even during loading.
                _netTimer.AutoReset = true;
                _netTimer.Elapsed += _onNetCheckTimerElapsed;
                _netTimer.Start();
                _switchRateLevelTipTimer.Elapsed += _onSwitchRateLevelTipElapsed;
                _initFreeKickTimer();
                _initLoadPageTimer();
                _initTrialCountDownTimer();
                var rand = new Random((int)DateTime.Now.Ticks);
                // Produces a name such as 123.456789.1234. Seeding from the tick count makes two
                // view models created far enough apart get different names.
                _pipeName = $"{rand.Next(100, 999)}.{rand.Next(100000, 999999)}.{rand.Next(1000, 9999)}";
                _ep = new EndPoint(_pipeName);
                _ep.ConnectedEvent += OnPipeConnected;
                _ep.ReadDataEvent += OnPipeDataArrived;
                _ep.CloseEvent += OnPipeClosed;
                // Registers the handlers that OnPipeDataArrived will route to by cmd. A packet
                // whose cmd has no entry here is dropped without a log line.
                AddPipeAction(ProtocolID.UpdateFPS, OnUpdateFPSEvent);
                AddPipeAction(ProtocolID.TransferAsyncStreamStatistics, OnTSEvent);
                AddPipeAction(ProtocolID.VideoSizeChanged, OnVideoSizeChanged);
                AddPipeAction(ProtocolID.AudioDataChanged, OnAudioDataChanged);
                AddPipeAction(ProtocolID.VideoRequireAnIFrame, OnVideoRequireAnIFrame);
                AddPipeAction(ProtocolID.UpdateAVConfig, OnUpdateAVConfig);
                AddPipeAction(ProtocolID.PlayEventNotice, OnPlayEventNotice);
                AddPipeAction(ProtocolID.CallSDKAPI, OnCallSDKAPI);
                sUpArrow = "/CP.MainFrame;component/Resources/Play/arrow_up.png";
                sDownArrow = "/CP.MainFrame;component/Resources/Play/arrow_down.png";
                _showTipTimer.Interval = TimeSpan.FromSeconds(3);
                // Moves to the next tip cyclically: with three tips the index goes 0, 1, 2, 0. An
                // empty list stops the timer instead.
                _showTipTimer.Tick += (sender, args) =>
                {
                    if (_gameTips.Count > 0)
                    {
                        _tipIndex = (_tipIndex + 1) % _gameTips.Count;
                        gameTip = _gameTips[_tipIndex];
                    }
                    else
                    {
                        _showTipTimer.Stop();
                    }
                };
                // Only subscribes the handler, on the scheduler SchedulerHelper.Current returns.
                // The chat timer itself starts when a broadcast succeeds.
                Task.Factory.StartNew(() => { _msgChatTimer.Elapsed += OnMsgChatElapsed; }, System.Threading.CancellationToken.None,
                    TaskCreationOptions.None, SchedulerHelper.Current);
                InitInput();
            }
            catch
            {
            }
        }

        internal IGameOpration GetOp()
        {
            return _op;
        }

        /// <summary>
        /// Posts the teardown to the UI thread. The manual flag is set first so the window's
        /// Closing handler lets the close go through instead of showing the confirmation.
        /// </summary>
        internal void Close()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                _bManualClose = true;
                _gameWnd?.Close();
                _ep?.Close();
                _freeKickTipTimer.Stop();
                _kickTimer.Stop();
                _trialCountDownTimer.Stop();
            });
        }

        /// <summary>
        /// Shows the load page and its progress timer, creates the window and its Closing handler
        /// once, and records the window handle and size into the run info the helper needs.
        /// </summary>
        internal void CreateWnd(GameInfo info)
        {
            bShowLoadPage = true;
            _loadTimer.Start();
            if (_gameWnd == null)
            {
                _gameWnd = new GameWnd(this);
                // The handler has two branches. A user close is cancelled and turned into an exit
                // confirmation. A manual close drops the window reference, stops and unsubscribes
                // the idle, kick and network timers, and saves the local settings.
                _gameWnd.Closing += (sender, args) =>
                {
                    if (!_bManualClose)
                    {
                        args.Cancel = true;
                        AlertPopupHelper.Raw.ParentWnd(_gameWnd).Title("确定要退出游戏吗?").Content("游戏正在运行,再次进入将重新排队.").Cancel("取消")
                            .Ok("退出游戏").OnOk(() => { Exit(); }).Show();
                    }
                    else
                    {
                        _gameWnd = null;
                        _freeKickTipTimer.Stop();
                        _kickTimer.Stop();
                        _netTimer.Stop();
                        _kickTimer.Elapsed -= _onKickTimerElapsed;
                        _freeKickTipTimer.Elapsed -= _onFreeKickTipTimerElapsed;
                        _netTimer.Elapsed -= _onNetCheckTimerElapsed;
                        LocalGameControlSettings.Instance.Save();
                    }
                };
            }

            // The window has to be shown before its handle is read. WindowInteropHelper.Handle
            // stays IntPtr.Zero until the native window exists.
            _gameWnd.Show();
            info.tRunInfo.handle = new WindowInteropHelper(_gameWnd).Handle;
            info.tRunInfo.width = _gameWnd.Width;
            info.tRunInfo.height = _gameWnd.Height;
            tGameInfo = info;
            RoomID = tGameInfo.tRunInfo.RoomId;
            // Both requests are fire-and-forget. Loading tips and the game id map arrive later on
            // their own.
            GetCloudGameConfigInfoRequest(info.tShowInfo.sGameId);
            _getCloudGameMappingInfoREQ();
        }

        /// <summary>
        /// Restarts the pipe listener, reads the main window's DPI scale, and launches the helper
        /// process with every session parameter packed into one serialized --arg value.
        /// </summary>
        internal void StartPlayer()
        {
            // A listener left from an earlier start is closed, so the helper always connects to a
            // freshly started endpoint.
            if (!_ep.IsClosed || _ep.IsConnected) _ep.Close();
            _ep.Start();
            double scale = 0;
            // Runs synchronously on the UI thread because PresentationSource needs it. M11 is the
            // horizontal device scale, for example 1.5 at 144 DPI.
            DispatcherHelper.InvokeOnUI(() =>
            {
                var source = PresentationSource.FromVisual(Application.Current.MainWindow);
                scale = source.CompositionTarget.TransformToDevice.M11;
            });
            // Disposing the Process object at the end of the method only releases the local
            // handle; the helper keeps running.
            using var proc = new Process();
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.FileName = $"{AppDomain.CurrentDomain.BaseDirectory}huyaplayerhelper.exe";
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.Arguments = $"--arg={JceSerialize.ToString(new GameProcessArgs
            {
                host = tGameInfo.tRunInfo.handle.ToInt64(),
                top = 0,
                left = 0,
                width = tGameInfo.tRunInfo.width,
                height = tGameInfo.tRunInfo.height,
                pipeName = _pipeName,
                userid = tGameInfo.tRunInfo.Uid,
                SessionId = tGameInfo.tRunInfo.SessionId,
                RoomId = tGameInfo.tRunInfo.RoomId,
                appid = tGameInfo.tRunInfo.AppId,
                mouseType = tGameInfo.tRunInfo.iMouseType,
                ResType = (int)_ResType,
                ratio = 16.0 / 9,
                ua = CenterInfo.Instance.UserId().sZenteRixUA,
                gameType = tGameInfo.tShowInfo.iGameType.ToString(),
                gameID = tGameInfo.tShowInfo.sGameId,
                debugEnv = MsgServer.Instance.bTestEnv,
                bitrate = ConvertBitrateLevel() * 1000,
                reportSession = tGameInfo.tShowInfo.sSessionId,
                Recovery = tGameInfo.tShowInfo.recovery,
                TransferIp = tGameInfo.tRunInfo.ServerIp,
                ServerIp = tGameInfo.tRunInfo.GameIp,
                iCodeRateType = tGameInfo.tRunInfo.iCodeRateType,
                Scale = scale
            })}";
            // If the process fails to start, the failure is reported and the method returns before
            // the trial countdown starts, so a trial's time is not spent.
            if (!proc.Start())
            {
                TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId, tGameInfo.tShowInfo.sSessionId,
                    tGameInfo.tRunInfo.ServerIp, tGameInfo.tShowInfo.recovery, (int)GameClientError.CreatePlayerFailed,
                    GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_CallSDKInterface, GameLifespanEvent.SubError_CreateProcess), tGameInfo.tRunInfo.RoomId,
                    tGameInfo.tRunInfo.GameIp, "Create game process failed!");
                return;
            }

            if (1 == iTrialType)
            {
                _trialCountDownTimer.Start();
            }
        }

        /// <summary>
        /// Ends any broadcast, stops the session, reports how it ended, tears down the window,
        /// timers and pipe, and for trials posts the remaining time to other parts of the UI.
        /// </summary>
        internal void Exit()
        {
            if (BeingLive) EndLive();
            // Set before the window closes so the Closing handler does not cancel again and loop
            // back here.
            _bManualClose = true;
            _op.Stop(StopReason.GameClosed, true);
            TSDBReportHelper.GameFlowResultReport(0, _op.GetGameInfo().tShowInfo.sGameId);
            // Without a pulled stream the exit is reported as leaving while pulling. Otherwise a
            // trial that has run out of seconds reports trial-ended, and every other exit reports
            // a normal exit.
            if (!_bLoadCompleted)
                TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId, tGameInfo.tShowInfo.sSessionId,
                    tGameInfo.tRunInfo.ServerIp, tGameInfo.tShowInfo.recovery,
                    (int)GameClientError.ExitGameWhenPulling, 0, tGameInfo.tRunInfo.RoomId, tGameInfo.tRunInfo.GameIp, "");
            else
                TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId, tGameInfo.tShowInfo.sSessionId,
                    tGameInfo.tRunInfo.ServerIp, tGameInfo.tShowInfo.recovery,
                    1 == iTrialType && iRemainSec <= 0
                        ? (int)GameClientError.NormalExitOnTrialEnded
                        : (int)GameClientError.NormalExit, 0, tGameInfo.tRunInfo.RoomId, tGameInfo.tRunInfo.GameIp, "");
            _gameWnd.Close();
            _freeKickTipTimer.Stop();
            _kickTimer.Stop();
            _ep?.Close();
            _trialCountDownTimer.Stop();
            if ( 1 == iTrialType)
            {
                var info = new GetCloudGameDetailPageRsp
                {
                    vTrialGameInfo =
                        new List<CloudGameDetailPageTrialGameInfo>
                        {
                            new CloudGameDetailPageTrialGameInfo
                            {
                                iRemainTime = (int)iRemainSec
                            }
                        }
                };
                UIDispatcher.Instance.PostMessage(info);
                // The remaining-trial notice goes out only when time is left. For example, a total
                // of 1800 with 1200 remaining reports 600 seconds used.
                if (0 < iRemainSec)
                {
                    var trialNote = new ShowTrialRemain
                    {
                        iUsedTime = _totalTrialSec - iRemainSec,
                        sGameName = _op.GetGameInfo().tShowInfo.sGame,
                        sSteamUri = _op.GetGameInfo().tTrialInfo.sTrialGuideAction,
                        sUri = _op.GetGameInfo().tShowInfo.sUri
                    };
                    UIDispatcher.Instance.PostMessage(trialNote);
                }
            }
        }

        /// <summary>
        /// Sends a restart request with an empty hello body through the game operation and reports
        /// the restart. Any exception is swallowed.
        /// </summary>
        internal void RestartGame()
        {
            try
            {
                _op?.SendProtocolPack(ProtocolId.PROTOCOL_GAME_RESTART, JceSerialize.ToBytes(new ClientHelloRequest()));
                TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId, tGameInfo.tShowInfo.sSessionId,
                    tGameInfo.tRunInfo.ServerIp, tGameInfo.tShowInfo.recovery, (int)GameClientError.RestartGame, 0,
                    tGameInfo.tRunInfo.RoomId, tGameInfo.tRunInfo.GameIp, "");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Asks the server for cursor data newer than _lastCursorVersion. Mouse-down on the host
        /// window triggers this.
        /// </summary>
        internal void RefreshCursor()
        {
            var req = new QueryCloudCursorDataReq { local_version = _lastCursorVersion, sn = ++_sn };
            _op?.SendProtocolPack(ProtocolId.PROTOCOL_QUERY_CLOUD_CURSOR_REQ, JceSerialize.ToBytes(req));
        }

        /// <summary>
        /// Maps the requested level to a bitrate in bits per second and sends the encode
        /// parameters. The reply comes back through OnChangeAvCodeRes, where rateLevel is updated.
        /// </summary>
        internal void ChangeRate(RateLevel l)
        {
            ShowSwitchRateTip("正在切换画质...");
            var bitrate = 10 * 1000 * 1000;
            // A recommended bitrate replaces only HIGH. For example, with 6,000,000 recommended,
            // HIGH requests 6,000,000, MEDIUM still 8,000,000 and LOW 4,000,000.
            if (_recommendBitrate != 0 && l == RateLevel.HIGH)
                bitrate = _recommendBitrate;
            else
                switch (l)
                {
                    case RateLevel.LOW:
                        bitrate = 4 * 1000 * 1000;
                        break;
                    case RateLevel.MEDIUM:
                        bitrate = 8 * 1000 * 1000;
                        break;
                    case RateLevel.HIGH:
                        bitrate = 10 * 1000 * 1000;
                        break;
                }

            TSDBReportHelper.GameLifeSpanStatusReport(_op?.GetGameInfo().tShowInfo.sGameId,
                _op?.GetGameInfo().tShowInfo.sSessionId, _op?.GetGameInfo().tRunInfo.ServerIp,
                _op?.GetGameInfo().tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_SendCodecReq, 0,
                _op?.GetGameInfo().tRunInfo.RoomId, "", "");
            _op?.SendProtocolPack(ProtocolId.PROTOCOL_ENCODE_PARAMS, ProtocolId.PROTOCOL_ENCODE_PARAMS_RES,
                StreamEncodeHelper.CreateAVCodec(false, bitrate, 2),
                new Action<byte[]>(OnChangeAvCodeRes));
        }

        /// <summary>
        /// Queues the message under its lock. It appears only when the chat timer drains the queue,
        /// which runs only while live.
        /// </summary>
        internal void InsertSystemMsg(SystemMsgItem msg)
        {
            try
            {
                lock (_sysMsgLock)
                {
                    _vSysMsgCache.Enqueue(msg);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stopping before starting restarts the two-second countdown, so a tip shown quickly after
        /// another still stays for two full seconds.
        /// </summary>
        private void ShowSwitchRateTip(string tip)
        {
            sRateTip = tip;
            _switchRateLevelTipTimer.Stop();
            bShowSwitchRateTip = true;
            _switchRateLevelTipTimer.Start();
        }

        /// <summary>
        /// Returns false only when the API reports no connection, or reports one without the modem
        /// or LAN bit. For example, flags of 2 count as online. A thrown exception is logged and
        /// also counts as online.
        /// </summary>
        private static bool _checkLocalConnectionStatus()
        {
            try
            {
                var dwFlag = 0;
                if (!InternetGetConnectedState(ref dwFlag, 0))
                {
                    Logging.Impl.Info("LocalConnectionStatus--未连网!");
                    return false;
                }

                if ((dwFlag & INTERNET_CONNECTION_MODEM) != 0) return true;
                if ((dwFlag & INTERNET_CONNECTION_LAN) != 0) return true;
                return false;
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Runs on a timer thread every five seconds. The quit flag makes sure the loss popup
        /// appears at most once, and only if idle kick or trial end has not already claimed the
        /// exit. Its OK and its close both call Exit.
        /// </summary>
        private void _onNetCheckTimerElapsed(object sender, ElapsedEventArgs e)
        {
            bShowNetTip = !_checkLocalConnectionStatus();
            if (bShowNetTip)
            {
                lock (_gameQuitedLock)
                {
                    if (_bGameQuited) return;
                    _bGameQuited = true;
                }

                AlertPopupHelper.Raw.Title("通知").Content("与服务器失去连接").Ok("退出游戏").OnOk(Exit).OnClose(Exit)
                    .Show();
            }
        }

        private void _onSwitchRateLevelTipElapsed(object sender, ElapsedEventArgs e)
        {
            bShowSwitchRateTip = false;
        }

        /// <summary>
        /// Decodes the encode reply in two layers, the outer result and then the inner codec, and
        /// maps the granted bitrate back to a level. It then notifies the broadcast settings and
        /// the helper.
        /// </summary>
        private void OnChangeAvCodeResponse(byte[] packet)
        {
            try
            {
                var rsp = CP.MainFrame.Utility.JceSerialize.FromBytes<ChangeAvCodeRes>(packet);
                Logging.Impl.Info("decode stream to ChangeAvCodeRes success!");
                // A nonzero rs shows the failure tip and leaves rateLevel unchanged.
                if (rsp.rs != 0)
                {
                    ShowSwitchRateTip("切换画质失败, 请重试");
                    return;
                }

                if (rsp.avcode_data == null)
                {
                    Logging.Impl.Error("avcode data is null");
                    TSDBReportHelper.GameLifeSpanStatusReport(_op?.GetGameInfo().tShowInfo.sGameId,
                        _op?.GetGameInfo().tShowInfo.sSessionId, _op?.GetGameInfo().tRunInfo.ServerIp,
                        _op?.GetGameInfo().tShowInfo.recovery ?? 0,
                        (int)GameClientError.ReturnClientResponseError,
                        GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_RecvCodecRsp, GameLifespanEvent.SubError_NullRsp),
                        _op?.GetGameInfo().tRunInfo.RoomId, _op?.GetGameInfo().tRunInfo.GameIp,
                        "AV code data is null.");
                    return;
                }

                var avCodec = JceSerialize.FromBytes<CloudGameAVCodec>(rsp.avcode_data.ToArray());
                if (avCodec == null)
                {
                    TSDBReportHelper.GameLifeSpanStatusReport(_op?.GetGameInfo().tShowInfo.sGameId,
                        _op?.GetGameInfo().tShowInfo.sSessionId, _op?.GetGameInfo().tRunInfo.ServerIp,
                        _op?.GetGameInfo().tShowInfo.recovery ?? 0,
                        (int)GameClientError.ReturnClientResponseError,
                        GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_RecvCodecRsp, GameLifespanEvent.SubError_NullRsp),
                        _op?.GetGameInfo().tRunInfo.RoomId, _op?.GetGameInfo().tRunInfo.GameIp, "codec is null.");
                    return;
                }

                TSDBReportHelper.GameLifeSpanStatusReport(_op?.GetGameInfo().tShowInfo.sGameId,
                    _op?.GetGameInfo().tShowInfo.sSessionId, _op?.GetGameInfo().tRunInfo.ServerIp,
                    _op?.GetGameInfo().tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_RecvCodecRsp, 0,
                    _op?.GetGameInfo().tRunInfo.RoomId, _op?.GetGameInfo().tRunInfo.GameIp, "");
                // Equality with the recommended bitrate is checked first, so a recommendation of
                // 8,000,000 maps to HIGH rather than MEDIUM. A bitrate that matches no case leaves
                // the level as it was.
                if (avCodec.video_bitrate == _recommendBitrate)
                {
                    rateLevel = RateLevel.HIGH;
                }
                else
                {
                    switch (avCodec.video_bitrate)
                    {
                        case 8 * 1000 * 1000:
                            rateLevel = RateLevel.MEDIUM;
                            break;
                        case 4 * 1000 * 1000:
                            rateLevel = RateLevel.LOW;
                            break;
                        case 10 * 1000 * 1000:
                            rateLevel = RateLevel.HIGH;
                            break;
                    }
                }

                if (bNeedShowTip) ShowSwitchRateTip("切换清晰度成功");
                // While broadcasting, the live stream settings follow the new level, in kbps,
                // through _changeStreamSettingREQ.
                if (BeingLive) _changeStreamSettingREQ(rateLevel);
                if (!bNeedShowTip) bNeedShowTip = true;
                // The helper is told the actual granted bitrate, not the requested one.
                NotifyBitrateUpadated(avCodec.video_bitrate);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called for every gamepad event. It restarts the idle interval from zero, hides any kick
        /// warning and cancels a running countdown.
        /// </summary>
        internal void ResetKickCount()
        {
            _freeKickTipTimer.Stop();
            _freeKickTipTimer.Start();
            ShowKickTip = false;
            _kickTimer.Stop();
        }

        /// <summary>
        /// Moves up to iAllMaxCount system messages out of the shared queue and wraps each as a
        /// PublicMsg. The count is decremented by ref, so the caller sees what budget is left. It
        /// returns null when the queue is empty or the budget is zero.
        /// </summary>
        private List<PublicMsg> MakeupSystemMsg(ref int iAllMaxCount)
        {
            List<PublicMsg> vMsgs = null;
            try
            {
                List<SystemMsgItem> vSysMsgCache = null;
                lock (_sysMsgLock)
                {
                    if (_vSysMsgCache.Count > 0)
                    {
                        vSysMsgCache = new List<SystemMsgItem>();
                        while (_vSysMsgCache.Count > 0 && iAllMaxCount > 0)
                        {
                            vSysMsgCache.Add(_vSysMsgCache.Dequeue());
                            --iAllMaxCount;
                        }
                    }
                }

                if (vSysMsgCache != null)
                {
                    vMsgs = new List<PublicMsg>();
                    foreach (var item in vSysMsgCache)
                    {
                        var msg = new SystemMsgItem
                        {
                            sContent = item.sContent
                        };
                        var publicMsg = new PublicMsg
                        {
                            eMsgType = PublicMsg.MsgType.Type_SysMessage,
                            objMsg = msg
                        };
                        vMsgs.Add(publicMsg);
                    }
                }
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }

            return vMsgs;
        }

        /// <summary>
        /// Same as MakeupSystemMsg for chat messages, but with its own cap per tick as well as the
        /// shared budget. The result is null when the queue is empty.
        /// </summary>
        private List<PublicMsg> MakeupMessage(ref int iAllMaxCount)
        {
            List<PublicMsg> vMsgs = null;
            try
            {
                List<MessageNotice> vMsgCache = null;
                lock (_msgLock)
                {
                    if (_vMsgCache.Count > 0)
                    {
                        vMsgCache = new List<MessageNotice>();
                        // Backlog sets the cap: more than 50 queued allows 4 per tick, otherwise
                        // 3. For example, with 60 queued and a budget of 6, four are taken and 2
                        // remain for system messages.
                        var iLimitCnt = _vMsgCache.Count > 50 ? 4 : 3;
                        while (_vMsgCache.Count > 0)
                        {
                            if (iAllMaxCount <= 0 || iLimitCnt <= 0) break;
                            vMsgCache.Add(_vMsgCache.Dequeue());
                            --iAllMaxCount;
                            --iLimitCnt;
                        }
                    }
                }

                if (vMsgCache != null)
                {
                    vMsgs = new List<PublicMsg>();
                    foreach (var item in vMsgCache)
                    {
                        var msg = new ChatMsgItem
                        {
                            sNick = item.tUserInfo.sNickName,
                            lUid = item.tUserInfo.lUid,
                            sContent = item.sContent
                        };
                        var publicMsg = new PublicMsg
                        {
                            eMsgType = PublicMsg.MsgType.Type_Message,
                            objMsg = msg
                        };
                        vMsgs.Add(publicMsg);
                    }
                }
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception("make up message failed " + exp.Message);
            }

            return vMsgs;
        }

        /// <summary>
        /// Collects one batch with a shared budget of six, chat first and then system messages, and
        /// appends it on the UI thread.
        /// </summary>
        private void OnMsgChatElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                _msgChatTimer.Stop();
                var iAllMaxCount = 6;
                List<PublicMsg> vAddMsgList = new List<PublicMsg>();
                var vMsg = MakeupMessage(ref iAllMaxCount);
                if (vMsg != null) vAddMsgList.AddRange(vMsg);

                var vSysMsg = MakeupSystemMsg(ref iAllMaxCount);
                if (vSysMsg != null) vAddMsgList.AddRange(vSysMsg);

                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    try
                    {
                        List<PublicMsg> vAllMsg = null;
                        // Past 1200 items, the oldest 1200 are dropped by building a new
                        // collection; for example, 1205 entries keep the newest 5 plus the new
                        // batch.
                        if (vPublicMsg.Count > 1200)
                        {
                            vAllMsg = vPublicMsg.ToList();
                            vAllMsg.RemoveRange(0, 1200);
                        }

                        if (vAllMsg != null)
                        {
                            vAllMsg.AddRange(vAddMsgList);
                            vPublicMsg = new ObservableCollection<PublicMsg>(vAllMsg);
                        }
                        else
                            foreach (var item in vAddMsgList)
                                vPublicMsg.Add(item);

                        // 下播后不再刷新弹幕, 开播时重新启动
                        if (BeingLive) _msgChatTimer.Start();
                    }
                    catch
                    {
                    }
                });
            }
            catch (Exception exp)
            {
                // The timer was stopped at entry, so it has to be restarted here too. Otherwise a
                // failure would stop the barrage for good.
                if (BeingLive) _msgChatTimer.Start();
                Logging.Impl.Exception(exp.Message);
            }
        }

        /// <summary>
        /// Formats counts for display with ten-thousand and hundred-million unit suffixes,
        /// truncated to one decimal. For example, 123456 gives 12.3 with the ten-thousand suffix,
        /// 250000000 gives 2.5 with the hundred-million suffix, and 9999 or less is printed as is.
        /// </summary>
        private string GetNumberShowString(long lNum)
        {
            var sNum = "";
            try
            {
                if (lNum > 99999999)
                {
                    long lWhole = lNum / 100000000;
                    long ldec = (lNum % 100000000) / 10000000;
                    sNum = string.Format("{0}.{1}亿", lWhole, ldec);
                }
                else if (lNum > 9999)
                {
                    long lWhole = lNum / 10000;
                    long ldec = (lNum % 10000) / 1000;
                    sNum = string.Format("{0}.{1}万", lWhole, ldec);
                }
                else
                {
                    sNum = lNum.ToString();
                }
            }
            catch
            {
            }

            return sNum;
        }

        public bool bShowLoadPage
        {
            get => _bShowLoadPage;
            set => Set(nameof(bShowLoadPage), ref _bShowLoadPage, value);
        }

        public int iLoadProcess
        {
            get => _iLoadProcess;
            set => Set(nameof(iLoadProcess), ref _iLoadProcess, value);
        }

        /// <summary>
        /// Seeding from the current second gives values that repeat within a minute. Next's upper
        /// bound is exclusive, so the threshold is 70 to 89.
        /// </summary>
        private void _initLoadPageTimer()
        {
            var rand = new Random(DateTime.Now.Second);
            _iThreshold = 70 + rand.Next(0, 20);
            _loadTimer.AutoReset = true;
            _loadTimer.Elapsed += _onLoadTimerElapsed;
        }

        /// <summary>
        /// Runs on a timer thread, raising the bound progress by one every 70 ms until the
        /// threshold, then stops itself.
        /// </summary>
        private void _onLoadTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (iLoadProcess >= _iThreshold)
            {
                _loadTimer.Stop();
                return;
            }

            ++iLoadProcess;
        }

        /// <summary>
        /// Runs once per session and only while the load page is showing. It reports the pulled
        /// stream and starts the faster timer that finishes the bar.
        /// </summary>
        internal void LoadCompleted()
        {
            if (!bShowLoadPage || _bLoadCompleted) return;
            TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId, tGameInfo.tShowInfo.sSessionId,
                tGameInfo.tRunInfo.ServerIp, tGameInfo.tShowInfo.recovery,
                GameLifespanEvent.EventKey_PullStreamSuccess, 0, tGameInfo.tRunInfo.RoomId, tGameInfo.tRunInfo.GameIp, "");
            _bLoadCompleted = true;
            _processTimer.AutoReset = true;
            _processTimer.Elapsed += _onProcessTimerElapsed;
            _processTimer.Start();
        }

        /// <summary>
        /// Once progress reaches 100, the page is hidden and the start of the game is reported
        /// exactly once, because the page flag is cleared in the same step.
        /// </summary>
        private void _onProcessTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (iLoadProcess >= 100 && bShowLoadPage)
            {
                bShowLoadPage = false;
                _processTimer.Stop();
                _reportStartGame();
                return;
            }

            ++iLoadProcess;
        }

        /// <summary>
        /// Sends the game-start and stream-pulled analytics events, then records launch timing. The
        /// source of the launch defaults to "list" for sources the switch does not name.
        /// </summary>
        private void _reportStartGame()
        {
            var from = "list";
            switch (_op.GetGameInfo().eSourceFrom)
            {
                case SourceFrom.GameList:
                    from = "list";
                    break;
                case SourceFrom.History:
                    from = "gamehistory";
                    break;
                case SourceFrom.TopBanner:
                    from = "banner";
                    break;
            }

            var param = new StartUpRC
            {
                uid = $"{CenterInfo.Instance.UserId().lUid}",
                game_id = _op.GetGameInfo().tShowInfo.sGameId,
                game_name = _op.GetGameInfo().tShowInfo.sGame,
                room_id = _op.GetGameInfo().tRunInfo.RoomId,
                platform = "pc",
                game_platform = _op.GetGameInfo().tShowInfo.iGameType == 1 ? "PC" : "Mobile",
                game_startup_time = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}",
                game_startfrom = from
            };
            HiiseeReport.SendWithParams("usr/status/game/start-up", param, "用户成功开启游戏");
            var gameId = _op.GetGameInfo().tShowInfo.sGameId;
            var roomId = _op.GetGameInfo().tRunInfo.RoomId;
            var stream = new TSStreamPulled
            {
                uid = $"{CenterInfo.Instance.UserId().lUid}",
                game_id = gameId,
                game_name = _op.GetGameInfo().tShowInfo.sGame,
                game_platform = "PC",
                platform = "pc",
                room_id = roomId,
                timestamp = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"
            };
            HiiseeReport.SendWithParams("usr/time_statistics/stream_pulled", stream, "游戏拉流成功");
            _op.GetGameTimeStatics().FirstFrameTime = DateTime.Now.Ticks;
            // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. For example, a
            // difference of 25,000,000 ticks reports 2500.
            var duration = (_op.GetGameTimeStatics().FirstFrameTime - _op.GetGameTimeStatics().SendEncodeTime) /
                           10000;
            TSDBReportHelper.GameLaunchTimeReport(gameId, roomId, "pull_time", duration, 16);
            TSDBReportHelper.GameLaunchTimeReport(gameId, roomId, "pull_result", 1, 32);
        }

        public int KickCountDown
        {
            get => _kickCountDown;
            set => Set(nameof(KickCountDown), ref _kickCountDown, value);
        }

        public bool ShowKickTip
        {
            get => _showKickTip;
            set => Set(nameof(ShowKickTip), ref _showKickTip, value);
        }

        /// <summary>
        /// In a test environment a nonzero still_time, in milliseconds, replaces the idle interval.
        /// Otherwise the interval is 480000 ms, which is eight minutes.
        /// </summary>
        private void _initFreeKickTimer()
        {
            if (MsgServer.AppConfig.test_env && MsgServer.AppConfig.still_time != 0)
                _freeKickTipTimer.Interval = MsgServer.AppConfig.still_time;
            else
                _freeKickTipTimer.Interval = 480000;
            _freeKickTipTimer.Elapsed += _onFreeKickTipTimerElapsed;
            _kickTimer.Elapsed += _onKickTimerElapsed;
        }

        /// <summary>
        /// The idle time has run out. The timer stops, and the visible 30-second countdown starts,
        /// which any input can cancel through ResetKickCount.
        /// </summary>
        private void _onFreeKickTipTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _freeKickTipTimer.Stop();
            ShowKickTip = true;
            KickCountDown = 30;
            _kickTimer.Start();
        }

        /// <summary>
        /// Ticks the countdown down once a second. At zero it takes the quit flag, or if another
        /// quit path already took it, only disposes the timer. It then ends any broadcast, stops
        /// the session with the idle reason and shows the notice that closes the window.
        /// </summary>
        private void _onKickTimerElapsed(object sender, ElapsedEventArgs e)
        {
            --KickCountDown;
            if (KickCountDown <= 0)
            {
                lock (_gameQuitedLock)
                {
                    if (!_bGameQuited)
                        _bGameQuited = true;
                    else
                    {
                        _kickTimer.Stop();
                        _kickTimer.Elapsed -= _onKickTimerElapsed;
                        _kickTimer.Dispose();
                        return;
                    }
                }

                // The timer is disposed here, so this countdown cannot fire again in this session.
                _kickTimer.Stop();
                _kickTimer.Elapsed -= _onKickTimerElapsed;
                _kickTimer.Dispose();
                if (BeingLive)
                    EndLive();
                ShowKickTip = false;
                KickCountDown = 0;
                _op.Stop(StopReason.UserIdle, true);
                TSDBReportHelper.GameFlowResultReport(1, _op.GetGameInfo().tShowInfo.sGameId);
                AlertPopupHelper.Raw.Title("温馨提示").Content("由于您长时间未操作，已退出游戏。").ParentWnd(_gameWnd).Ok("确定")
                    .OnOk(() =>
                    {
                        _bManualClose = true;
                        _gameWnd?.Close();
                    }).OnClose(() =>
                    {
                        _bManualClose = true;
                        _gameWnd?.Close();
                    }).Show();
                if (1 == iTrialType)
                {
                    var info = new GetCloudGameDetailPageRsp
                    {
                        vTrialGameInfo =
                            new List<CloudGameDetailPageTrialGameInfo>
                            {
                                new CloudGameDetailPageTrialGameInfo
                                {
                                    iRemainTime = (int)iRemainSec
                                }
                            }
                    };
                    UIDispatcher.Instance.PostMessage(info);
                }
            }
        }

        /// <summary>
        /// A second registration for the same id is combined with the first, so both handlers run
        /// for that cmd.
        /// </summary>
        private void AddPipeAction(ProtocolID id, ProtocolEventDelegate act)
        {
            _pipeEvents.AddOrUpdate((int)id, act, (i, acts) => { return acts + act; });
        }

        /// <summary>
        /// Wraps the body in a ProtocolPacket tagged with the id. SendProcessMessage drops it while
        /// the pipe is not connected.
        /// </summary>
        public void SendProtocolMessage(ProtocolID id, byte[] body)
        {
            try
            {
                SendProcessMessage(JceSerialize.ToBytes(new CP.IPC.Protocol.ProtocolPacket { cmd = (int)id, streamPacket = body }));
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception("send protocol message failed==>" + ex.Message);
            }
        }

        private void OnPipeConnected(object sender, PipeConnectedEventArgs e)
        {
            try
            {
                Logging.Impl.Info("on pipe connected.");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks each incoming packet before dispatch: it must decode, cmd must be between 1 and
        /// 14 inclusive, and the body must be non-empty. Any exception is swallowed.
        /// </summary>
        private void OnPipeDataArrived(object sender, PipeEventArgs e)
        {
            try
            {
                var pp = JceSerialize.FromBytes<CP.IPC.Protocol.ProtocolPacket>(e.Data);
                if (pp == null)
                {
                    Logging.Impl.Error("protocol packet is invalid.");
                    return;
                }

                if (pp.cmd <= 0 || pp.cmd >= 15)
                {
                    Logging.Impl.Error("invalid ipc command.");
                    return;
                }

                if (pp.streamPacket == null || pp.streamPacket.Length == 0)
                {
                    Logging.Impl.Error("ipc packet is null or empty.");
                    return;
                }

                if (_pipeEvents.ContainsKey(pp.cmd)) _pipeEvents[pp.cmd]?.Invoke(pp.streamPacket);
            }
            catch
            {
            }
        }

        private void OnPipeClosed(object sender, EventArgs e)
        {
            try
            {
                Logging.Impl.Info("on pipe closed.");
            }
            catch
            {
            }
        }

        private void OnUpdateFPSEvent(byte[] packet)
        {
            try
            {
                var arg = JceSerialize.FromBytes<UpdateFPSPacket>(packet);
                if (arg == null) return;
                FPS = arg.fps;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Treats the packet as UTF-8 text. Text starting with "20:0" is dropped, and any other
        /// text goes to UpdateTsInfoAction.
        /// </summary>
        private void OnTSEvent(byte[] packet)
        {
            try
            {
                var sText = Encoding.UTF8.GetString(packet);
                if (sText.Count() >= 4 && sText.Substring(0, 4) == "20:0") return;
                UpdateTsInfoAction?.Invoke(sText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only stores the rectangle. It reaches the input hook the next time StartListening runs.
        /// </summary>
        private void OnVideoSizeChanged(byte[] packet)
        {
            try
            {
                var response = JceSerialize.FromBytes<VideoSizeChanged>(packet);
                if (response == null) return;
                Logging.Impl.Info(
                    $"set video pos left:{response.left},top:{response.top},width:{response.width},height:{response.height}");
                left_ = response.left;
                top_ = response.top;
                width_ = response.width;
                height_ = response.height;
            }
            catch (Exception e)
            {
            }
        }

        private void OnAudioDataChanged(byte[] packet)
        {
            try
            {
                var response = JceSerialize.FromBytes<AudioDataChanged>(packet);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Fetches the dynamic GOP setting with a 3000 ms timeout, blocking the calling thread on
        /// the result. It forces an I-frame only when enable_gop parses to a nonzero integer.
        /// </summary>
        private void OnVideoRequireAnIFrame(byte[] packet)
        {
            try
            {
                var response = JceSerialize.FromBytes<VideoRequireAnIFrame>(packet);
                if (response == null) return;
                var getFetchConfigResult = new TaskCompletionSource<GopConfig>();
                Task.Run(async () =>
                {
                    try
                    {
                        var configItems = new List<Tuple<string, string>>
                        {
                            Tuple.Create("YowaGOP", "1")
                        };
                        var dict = await DynamicService.FetchDynamicConfigAsync(configItems, 3000);
                        // A missing entry or a failed fetch resolves the task with a default
                        // GopConfig, so the blocking wait below always gets a result.
                        if (dict == null || !dict.ContainsKey("dynamic_gop"))
                        {
                            getFetchConfigResult.SetResult(new GopConfig());
                            return;
                        }

                        var json = dict["dynamic_gop"];
                        var model = JsonSerializer.Deserialize<GopConfig>(json);
                        Logging.Impl.Info("gop config:" + json);
                        getFetchConfigResult.SetResult(model);
                    }
                    catch (Exception e)
                    {
                        Logging.Impl.Exception(e.Message);
                        getFetchConfigResult.TrySetResult(new GopConfig());
                    }
                });

                var cfg = getFetchConfigResult.Task.GetAwaiter().GetResult();
                Logging.Impl.Info("on video require IFrame callback.");
                if (int.TryParse(cfg.enable_gop,out var c) && c != 0)
                {
                    _op.SendProtocolPack(ProtocolId.PROTOCOL_FORCE_I_FRAME, ProtocolId.PROTOCOL_FORCE_I_FRAME_RES,
                        new EmptyJceStruct(),
                        b => { Logging.Impl.Info("send require IFrame success."); });
                }


            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        /// <summary>
        /// Takes the first "bitrate" entry, given in kbps, for example "6000" becomes 6,000,000. It
        /// then asks the server to encode at that rate. A non-numeric value ends the search and
        /// keeps any earlier recommendation.
        /// </summary>
        private void OnUpdateAVConfig(byte[] packet)
        {
            try
            {
                var avConfig = JceSerialize.FromBytes<AVConfig>(packet);
                if (avConfig == null) return;
                foreach (var item in avConfig.configs)
                {
                    if (item.first != "bitrate") continue;
                    if (!int.TryParse(item.second, out var val)) break;
                    _recommendBitrate = val * 1000;
                    Logging.Impl.Info($"recomment bitrate:{val}");
                    break;
                }

                if (_recommendBitrate != 0)
                    _op?.SendProtocolPack(ProtocolId.PROTOCOL_ENCODE_PARAMS, ProtocolId.PROTOCOL_ENCODE_PARAMS_RES,
                        StreamEncodeHelper.CreateAVCodec(false, _recommendBitrate, 2),
                        new Action<byte[]>(OnChangeAvCodeRes));
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        /// <summary>
        /// An event of 0 means the stream was pulled and starts LoadCompleted. Any other value is
        /// handled as a pull timeout, and the session is torn down on the UI thread.
        /// </summary>
        private void OnPlayEventNotice(byte[] packet)
        {
            try
            {
                var notice = JceSerialize.FromBytes<PlayEventNotice>(packet);
                if (notice == null) return;
                Logging.Impl.Info($"play event notice:{notice.PlayEvent}");
                if (notice.PlayEvent == 0)
                    LoadCompleted();
                else
                {
                    // Marking the load as completed here makes a later LoadCompleted call do
                    // nothing.
                    _bLoadCompleted = true;
                    DispatcherHelper.InvokeOnUIAsync(() =>
                    {
                        TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId,
                            tGameInfo.tShowInfo.sSessionId, tGameInfo.tRunInfo.ServerIp,
                            tGameInfo.tShowInfo.recovery, (int)GameClientError.ClientError,
                            GameLifespanEvent.GetErrorCode(GameLifespanEvent.EventKey_PullStreamSuccess, GameLifespanEvent.SubError_Timeout),
                            tGameInfo.tRunInfo.RoomId, tGameInfo.tRunInfo.GameIp, "pull stream timeout!");
                        _op.Stop(StopReason.PullStreamTimeout, true);
                        _bManualClose = true;
                        _gameWnd?.Close();
                        _freeKickTipTimer?.Stop();
                        _kickTimer?.Stop();
                        _ep?.Close();
                        _trialCountDownTimer?.Stop();
                        AlertPopupHelper.Raw.Title("通知").Content("与服务器连接超时").Ok("退出游戏").OnOk(() => { })
                            .OnClose(() => { }).Show();
                    });
                }
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void OnCallSDKAPI(byte[] packet)
        {
            try
            {
                TSDBReportHelper.GameLifeSpanStatusReport(tGameInfo.tShowInfo.sGameId, tGameInfo.tShowInfo.sSessionId,
                    tGameInfo.tRunInfo.ServerIp, tGameInfo.tShowInfo.recovery, GameLifespanEvent.EventKey_CallSDKInterface,
                    0, tGameInfo.tRunInfo.RoomId, tGameInfo.tRunInfo.GameIp, "");
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        /// <summary>
        /// Sends asynchronously only while the helper is connected. Anything sent before the
        /// connection, or after it closes, is discarded.
        /// </summary>
        private void SendProcessMessage(byte[] body)
        {
            try
            {
                if (_ep.IsConnected) _ep.AsyncSend(body);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fire-and-forget fetch of the loading tips for gameId. A non-empty list replaces the
        /// current tips on the UI thread and restarts the rotation at index 0.
        /// </summary>
        internal async void GetCloudGameConfigInfoRequest(string gameId)
        {
            try
            {
                var req = new GetCloudGameConfigInfoReq
                {
                    tId = CenterInfo.Instance.UserId(),
                    sGameId = gameId
                };
                var input = new TafReq
                {
                    eReqMode = ReqMode.TCP
                };
                var result = await cloudgameui.getCloudGameConfigInfoAsync(req, input);
                if (result.iSuccess == 0 && result.rsp != null && result.rsp.tConfigInfo != null)
                {
                    var tips = new List<string>();
                    foreach (var text in result.rsp.tConfigInfo.vLoadingGameDesc)
                        tips.Add(text);
                    if (tips.Count > 0)
                        DispatcherHelper.InvokeOnUIAsync(() =>
                        {
                            _showTipTimer.Stop();
                            _gameTips = tips;
                            _tipIndex = 0;
                            gameTip = _gameTips[_tipIndex];
                            _showTipTimer.Start();
                        });
                }
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("get cloud game config info failed " + e.Message);
            }
        }

        /// <summary>
        /// Queues the message and counts it under the lock, then signals the UI. Display happens in
        /// the next chat batch.
        /// </summary>
        internal void InsertMessage(MessageNotice rsp)
        {
            try
            {
                lock (_msgLock)
                {
                    _vMsgCache.Enqueue(rsp);
                    ++_msgCount;
                }

                DispatcherHelper.InvokeOnUIAsync(() => { NewMsgAct?.Invoke(); });
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }
        }

        /// <summary>
        /// Keeps the begin-live reply. The live id inside it is compared by the begin and end push
        /// handlers, and is used by the summary request.
        /// </summary>
        internal void StartLiveStream(BeginLiveRsp rsp)
        {
            tLiveInfo = new LiveInfo
            {
                tBeginLiveRsp = rsp
            };
            SendProtocolMessage(ProtocolID.StartLiveStreamReq, JceSerialize.ToBytes(new StartLiveStreamReq
            {
                sStreamName = rsp.sStreamName,
                lLiveId = rsp.lLiveId
            }));
        }

        internal void EndLiveStream()
        {
            SendProtocolMessage(ProtocolID.EndLiveStreamReq, new byte[1]);
        }

        // audio
        internal void SetMicphoneStatus(bool bOpen)
        {
            SendProtocolMessage(ProtocolID.SetMicphoneStatus,
                JceSerialize.ToBytes(new SetMicphoneStatus { bIsOpen = bOpen }));
        }

        internal void NotifyBitrateUpadated(int bitrate)
        {
            SendProtocolMessage(ProtocolID.BitrateChanged,
                JceSerialize.ToBytes(new BitrateChanged { iBitrate = bitrate }));
        }

        /// <summary>
        /// Does nothing while the load page is showing. Otherwise it reports the click and starts
        /// the chain of presenter check, begin-live request and success state.
        /// </summary>
        internal void BeginLive()
        {
            try
            {
                if (bShowLoadPage)
                    return;
                var param = new StartShowRC
                {
                    uid = $"{CenterInfo.Instance.UserId().lUid}",
                    game_id = _op.GetGameInfo().tShowInfo.sGameId,
                    game_name = _op.GetGameInfo().tShowInfo.sGame,
                    room_id = _op.GetGameInfo().tRunInfo.RoomId,
                    platform = "pc",
                    game_platform = "PC"
                };
                HiiseeReport.SendWithParams("usr/start_show/window/people", param, "悬浮球点击开播按钮人数");
                _checkPresenterValid();
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }
        }

        /// <summary>
        /// Switches into broadcast state: it resets the message count, starts chat batching and the
        /// heartbeat, loads the announcement, clears the barrage and registers the live push
        /// handlers.
        /// </summary>
        private void _onBeginLiveSuccess()
        {
            BeingLive = true;
            _msgCount = 0;
            _msgChatTimer.Start();
            if (_liveHeartTimer == null)
                _liveHeartTimer = new Timer(20000);
            _liveHeartTimer.AutoReset = true;
            _liveHeartTimer.Elapsed += _onLiveHeartTimerElapsed;
            _liveHeartTimer.Start();
            _getLiveAnnouncementSettingREQ();
            sAttendee = "0";
            DispatcherHelper.InvokeOnUIAsync(() => { vPublicMsg.Clear(); });

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Each push handler is registered with a predicate that returns BeingLive, so
                    // the handlers are tied to the live state.
                    MsgServer.Instance.RegisterPush(8006, bytes =>
                    {
                        try
                        {
                            var jis = new Wup.Jce.JceInputStream(bytes.ToArray());
                            var rsp = new AttendeeCountNotice();
                            rsp.ReadFrom(jis);
                            sAttendee = GetNumberShowString(rsp.iAttendeeCount);
                        }
                        catch
                        {
                        }
                    }, () => { return BeingLive; });
                    MsgServer.Instance.RegisterPush(8001, bytes =>
                    {
                        try
                        {
                            var jis = new Wup.Jce.JceInputStream(bytes.ToArray());
                            var rsp = new EndLiveNotice();
                            rsp.ReadFrom(jis);
                            // An end notice for this broadcast's live id ends it locally, without
                            // another end request or summary.
                            if (BeingLive)
                                if (rsp.lLiveId == tLiveInfo.tBeginLiveRsp.lLiveId)
                                    EndLive(false, false);
                        }
                        catch
                        {
                        }
                    }, () => { return BeingLive; });
                    MsgServer.Instance.RegisterPush(8000, bytes =>
                    {
                        try
                        {
                            var jis = new Wup.Jce.JceInputStream(bytes.ToArray());
                            var rsp = new BeginLiveNotice();
                            rsp.ReadFrom(jis);
                            // A begin notice with a different live id also ends this broadcast
                            // locally.
                            if (BeingLive)
                                if (rsp.lLiveId != tLiveInfo.tBeginLiveRsp.lLiveId)
                                    EndLive(false, false);
                        }
                        catch
                        {
                        }
                    }, () => { return BeingLive; });
                }
                catch
                {
                }
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, SchedulerHelper.Current);

            var param = new StartShowSuccessRC
            {
                uid = $"{CenterInfo.Instance.UserId().lUid}",
                game_id = _op.GetGameInfo().tShowInfo.sGameId,
                game_name = _op.GetGameInfo().tShowInfo.sGame,
                room_id = _op.GetGameInfo().tRunInfo.RoomId,
                platform = "pc",
                game_platform = "PC"
            };
            HiiseeReport.SendWithParams("usr/start_show/success/people", param, "成功开播人数");
        }

        internal void ShowEndLiveTip()
        {
            AlertPopupHelper.Raw.Title("温馨提示").Content("确定要结束直播吗？").ParentWnd(_gameWnd).Ok("结束直播").OnOk(() =>
            {
                EndLive();
            }).Cancel("取消").OnClose(() => { }).Show();
        }

        /// <summary>
        /// bNeedREQ sends the end request to the server, and bShowSummary fetches and shows the
        /// summary. Push-driven endings pass false for both because the server already ended the
        /// broadcast.
        /// </summary>
        internal void EndLive(bool bNeedREQ = true, bool bShowSummary = true)
        {
            BeingLive = false;
            _msgChatTimer.Stop();
            if (bNeedREQ)
                _endLiveREQ();
            if (bShowSummary)
                _showSummaryInfo();
            EndLiveStream();
            if (_liveHeartTimer != null)
            {
                _liveHeartTimer.Elapsed -= _onLiveHeartTimerElapsed;
                _liveHeartTimer.Stop();
                _liveHeartTimer.Dispose();
                _liveHeartTimer = null;
            }

            sAttendee = "";
        }

        /// <summary>
        /// Fire-and-forget. It keeps the id map only on success, so the map stays null after a
        /// failure.
        /// </summary>
        private async void _getCloudGameMappingInfoREQ()
        {
            var result = await cloudgameui.getCloudGameMappingInfoAsync(new GetCloudGameMappingInfoReq
                { tId = CenterInfo.Instance.UserId() });
            if (result.iSuccess != 0) return;
            _cgToZenterixGameIdMap = result.rsp.mpCGid2ZenterixGid;
        }

        /// <summary>
        /// Only a presenter with iVerified equal to 1 goes on to the begin-live request. Others are
        /// shown the guide window.
        /// </summary>
        private async void _checkPresenterValid()
        {
            var verifyResult = await liveui.getPresenterVeriInfoAsync(new GetPresenterVeriInfoReq
            {
                tId = CenterInfo.Instance.UserId(),
                lPresenterUid = CenterInfo.Instance.UserId().lUid
            });
            if (verifyResult.iSuccess == 0)
            {
                Logging.Impl.Info("checkPresenterValid success!");
                if (verifyResult.rsp.iVerified != 1)
                    _showGuideWnd();
                else
                    _beginLiveREQ();
            }
            else
            {
                Logging.Impl.Error("checkPresenterValid failed!");
            }
        }

        /// <summary>
        /// Requests a broadcast at the current level's bitrate in kbps, for example MEDIUM gives
        /// 8000. On success it starts the helper's live stream, sets the room URL and live info,
        /// enters broadcast state and subscribes to chat.
        /// </summary>
        private async void _beginLiveREQ()
        {
            var req = new BeginLiveReq();
            req.tId = CenterInfo.Instance.UserId();
            req.iBitRate = 4000;
            req.iSourceType = 1;
            req.iBitRate = ConvertBitrateLevel();
            var gameId = tGameInfo.tShowInfo.sGameId;
            req.iNewGameId = _cgToZenterixGameIdMap != null && _cgToZenterixGameIdMap.ContainsKey(gameId) ? _cgToZenterixGameIdMap[gameId] : 0;
            var result = await liveui.beginLiveAsync(req);
            if (result.iSuccess == 0)
            {
                var pid = CenterInfo.Instance.UserId().lUid;
                Logging.Impl.Info($"Begin live success! Pid=>{pid}, RoomId=>{result.rsp.iRoomId}");
                StartLiveStream(result.rsp);
                sLiveUrl = MsgServer.AppConfig.test_env
                    ? $"test-live.example/{result.rsp.iRoomId}"
                    : $"live.example/{result.rsp.iRoomId}";
                _changeLiveInfoREQ();
                _onBeginLiveSuccess();
                // Unregistering before registering keeps a second broadcast in the same session
                // from adding _onMessageNotice twice.
                MsgServer.Instance.UnRegisterPush(1400, _onMessageNotice);
                MsgServer.Instance.RegisterPush(1400, _onMessageNotice);
                NetService.Instance.WsRegister(pid);
                InsertSystemMsg(new SystemMsgItem { sContent = "开播成功! 大批观众即将到达围观" });
            }
            else
            {
                Logging.Impl.Error("Begin Live failed!");
            }
        }

        /// <summary>
        /// Converts the level to kbps, 4000, 8000 or 10000, and sends the change as a composed
        /// request. The callback only logs.
        /// </summary>
        private void _changeStreamSettingREQ(RateLevel l)
        {
            var req = new ChangeStreamSettingReq();
            req.tId = CenterInfo.Instance.UserId();
            req.iBitRate = 4000;
            switch (l)
            {
                case RateLevel.LOW:
                    req.iBitRate = 4000;
                    break;
                case RateLevel.MEDIUM:
                    req.iBitRate = 8000;
                    break;
                case RateLevel.HIGH:
                    req.iBitRate = 10000;
                    break;
            }

            var netReq = new TafReq();
            netReq.eReqMode = ReqMode.COMPOSE;
            netReq.reqPack = Wup.WupHelper.MakeupPacket(req, "liveui", "changeStreamSetting");
            netReq.OnCallRsp = netRsp =>
            {
                if (netRsp.iSuccess == 0)
                    Logging.Impl.Info($"Change Stream BitRate => {req.iBitRate}");
                else
                    Logging.Impl.Error("Change Stream BitRate failed!");
            };
            MsgServer.Instance.Req(netReq);
        }

        /// <summary>
        /// Decodes a chat push. Messages with iShowMode 2 are skipped, and the rest are queued for
        /// the barrage.
        /// </summary>
        private void _onMessageNotice(List<byte> bytes)
        {
            try
            {
                var rsp = Wup.WupHelper.ByteToResp<MessageNotice>(bytes.ToArray());
                if (rsp == null) return;
                if (rsp.iShowMode == 2) return;
                InsertMessage(rsp);
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }
        }

        private void _onLiveHeartTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _liveHeartBeatREQ();
        }

        private async void _liveHeartBeatREQ()
        {
            var result = await onlineui.presenterHeartBeatNotifyAsync(new PresentHeartBeatReq
                { tId = CenterInfo.Instance.UserId() });
            if (result.iSuccess != 0) Logging.Impl.Error($"Live Heart failed! iCode=>{result.iSuccess}");
        }

        private async void _endLiveREQ()
        {
            MsgServer.Instance.UnRegisterPush(1400, _onMessageNotice);
            NetService.Instance.WsRegister(tGameInfo.tRunInfo.Uid, false);
            var result = await liveui.endLiveAsync(new EndLiveReq { tId = CenterInfo.Instance.UserId() });
            if (result.iSuccess == 0)
            {
                NetService.Instance.WsRegister(CenterInfo.Instance.UserId().lUid, false);
                Logging.Impl.Info("End live!");
            }
            else
            {
                Logging.Impl.Error("End Live failed!");
            }
        }

        private void _showSummaryInfo()
        {
            _getLiveSummaryREQ();
        }

        /// <summary>
        /// Fills in a default room name built from the user's nickname when sLiveName is empty,
        /// then sends it.
        /// </summary>
        private async void _changeLiveInfoREQ()
        {
            if (string.IsNullOrEmpty(sLiveName))
                sLiveName = CenterInfo.Instance.UserInfo.sNick + "的直播间";
            var result = await liveui.changeLiveInfoAsync(new ChangeLiveInfoReq
            {
                tId = CenterInfo.Instance.UserId(),
                sLiveDesc = sLiveName
            });
            Logging.Impl.Error(result.iSuccess == 0
                ? "Change Live Info: Message=>" + result.rsp.sMessage
                : "Change Live Info failed!");
        }

        public string sSummaryAttendee
        {
            get => _sSummaryAttendee;
            set => Set(nameof(sSummaryAttendee), ref _sSummaryAttendee, value);
        }

        public string sSummaryMsgCnt
        {
            get => _sSummaryMsgCnt;
            set => Set(nameof(sSummaryMsgCnt), ref _sSummaryMsgCnt, value);
        }

        /// <summary>
        /// Shows the summary only when the request succeeds. Peak viewers come from the server, and
        /// the message count from local counting.
        /// </summary>
        private async void _getLiveSummaryREQ()
        {
            var result = await commui.getLiveSummaryAsync(new GetLiveSummaryReq
            {
                tId = CenterInfo.Instance.UserId(),
                lLiveId = tLiveInfo.tBeginLiveRsp.lLiveId
            });
            if (result.iSuccess == 0)
            {
                sSummaryAttendee = GetNumberShowString(result.rsp.iPeakViewer);
                sSummaryMsgCnt = GetNumberShowString(_msgCount);
                _showSummaryWnd();
            }
            else
            {
                Logging.Impl.Error("Change Live Info failed!");
            }
        }

        private async void _setLiveAnnouncementSettingREQ()
        {
            var result = await liveui.setPresenterLiveAnnouncementAsync(new LiveAnnouncementSettingReq
                { tId = CenterInfo.Instance.UserId(), sLiveAnnouncement = sLiveDesc });
            Logging.Impl.Error(result.iSuccess == 0
                ? "Change Live Anno: Message=>" + result.rsp.sMessage
                : "Change Live Anno failed!");
        }

        /// <summary>
        /// On success stores the announcement text. The first success in this view model also opens
        /// the live settings window over the tool window.
        /// </summary>
        private async void _getLiveAnnouncementSettingREQ()
        {
            var result = await liveui.getPresenterLiveAnnouncementAsync(new LiveAnnouncementFetchReq
            {
                tId = CenterInfo.Instance.UserId(),
                lUId = CenterInfo.Instance.UserId().lUid
            });
            if (result.iSuccess == 0)
            {
                sLiveDesc = result.rsp.sLiveAnnouncement;
                if (bFirstShowSetting)
                {
                    bFirstShowSetting = false;
                    DispatcherHelper.InvokeOnUIAsync(() =>
                    {
                        try
                        {
                            new LiveSettingWnd(this) { Owner = _gameWnd.GetToolWnd() }.Show();
                        }
                        catch (Exception e)
                        {
                            Logging.Impl.Exception(e.Message);
                        }
                    });
                }
            }
            else
            {
                Logging.Impl.Error("Get Live Anno failed!");
            }
        }

        /// <summary>
        /// Opens the presenter verification window over the tool window and reports that
        /// verification was entered.
        /// </summary>
        internal void ShowVerifyWnd()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                var presenterWnd = new PresenterVerifyWnd
                {
                    Title = "主播认证",
                    Owner = _gameWnd.GetToolWnd(),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                presenterWnd.Show();
            });
            var param = new IdCheckRC
            {
                uid = $"{CenterInfo.Instance.UserId().lUid}",
                game_id = _op.GetGameInfo().tShowInfo.sGameId,
                game_name = _op.GetGameInfo().tShowInfo.sGame,
                room_id = _op.GetGameInfo().tRunInfo.RoomId,
                platform = "pc",
                game_platform = "PC"
            };
            HiiseeReport.SendWithParams("usr/id/check/people", param, "进入实名认证人数");
        }

        private void _showSummaryWnd()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                var wnd = new LiveSummaryWnd
                    { DataContext = this, Owner = _gameWnd?.GetToolWnd(), WindowStartupLocation = WindowStartupLocation.CenterOwner };
                wnd.Show();
            });
        }

        private void _showGuideWnd()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                var wnd = new LiveGuideWnd(this);
                wnd.Closing += (sender, args) => { wnd.Owner?.Activate(); };
                wnd.Owner = _gameWnd.GetToolWnd();
                wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                wnd.Show();
            });
        }

        /// <summary>
        /// Level to kbps: LOW 4000, MEDIUM 8000, HIGH 10000, anything else 0. StartPlayer
        /// multiplies the result by 1000 to get bits per second.
        /// </summary>
        private int ConvertBitrateLevel()
        {
            var iBitRate = 0;
            switch (rateLevel)
            {
                case RateLevel.LOW:
                    iBitRate = 4000;
                    break;
                case RateLevel.MEDIUM:
                    iBitRate = 8000;
                    break;
                case RateLevel.HIGH:
                    iBitRate = 10000;
                    break;
            }

            return iBitRate;
        }

        /// <summary>
        /// Each tick is marshalled to the UI thread. It stops itself if the session is not a trial,
        /// and otherwise decrements iRemainSec. At zero it takes the quit flag and posts the
        /// trial-over note, whose only button ends any broadcast and exits.
        /// </summary>
        private void OnTrialCountDownElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    if (1 != iTrialType)
                    {
                        _trialCountDownTimer.Stop();
                        return;
                    }

                    if (iRemainSec <= 0)
                    {
                        lock (_gameQuitedLock)
                        {
                            if (!_bGameQuited)
                                _bGameQuited = true;
                            else
                            {
                                _trialCountDownTimer.Stop();
                                return;
                            }
                        }

                        _trialCountDownTimer.Stop();
                        UIDispatcher.Instance.PostMessage(new TrialNoteWindow.TrialNoteInfo
                        {
                            sGameUri = _op.GetGameInfo().tShowInfo.sUri,
                            sGameName = _op.GetGameInfo().tShowInfo.sGame,
                            sLowerBtnTxt = "退出游戏",
                            sContentTxt = "试用时间已经用完",
                            sLowerBtnTag = "Quit",
                            bShowCloseBtn = false,
                            sSteamUri = _op.GetGameInfo().tTrialInfo.sTrialGuideAction,
                            owner = _gameWnd,
                            actLowerBtn = obj =>
                            {
                                if (BeingLive) EndLive();
                                Exit();
                            }
                        });
                    }
                    else
                    {
                        --iRemainSec;
                    }
                });
            }
            catch
            {
            }
        }

        public string sLiveUrl
        {
            get => _sLiveUrl;
            set => Set(nameof(sLiveUrl), ref _sLiveUrl, value);
        }

        public string sLiveName
        {
            get => _sLiveName;
            set => Set(nameof(sLiveName), ref _sLiveName, value);
        }

        public string sLiveDesc
        {
            get => _sLiveDesc;
            set => Set(nameof(sLiveDesc), ref _sLiveDesc, value);
        }

        /// <summary>
        /// Besides storing the value, it pushes the opacity to the tool window's message area on
        /// the UI thread.
        /// </summary>
        public int iOpacity
        {
            get => _iOpacity;
            set
            {
                Set(nameof(iOpacity), ref _iOpacity, value);
                DispatcherHelper.InvokeOnUIAsync(() => { _gameWnd.GetToolWnd().ChangeMsgOpacity(value); });
            }
        }

        internal void ChangeLiveInfo()
        {
            _changeLiveInfoREQ();
            _setLiveAnnouncementSettingREQ();
        }

        /// <summary>
        /// Created once on first access through ??=. It loads the archive list first and opens the
        /// management dialog only if the load succeeded.
        /// </summary>
        public DelegateCommand CMDManageDataClicked => _cmdManageDataClicked ??= new DelegateCommand(async o =>
        {
            try
            {
                var bSuccess = await _getData(_op.GetGameInfo().tShowInfo.sGameId);
                if (!bSuccess)
                {
                    Logging.Impl.Error("Get Data Error!");
                    return;
                }

                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    var dlg = new ArchManageWnd(this) { Owner = _gameWnd };
                    dlg.ShowDialog();
                });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        });

        /// <summary>
        /// Ignores parameters that are not an ArchiveInfo. Otherwise it deletes that archive by
        /// game id and archive id.
        /// </summary>
        public DelegateCommand CMDDeleteDataClicked => _cmdDeleteDataClicked ??= new DelegateCommand(async o =>
        {
            try
            {
                var info = o as ArchiveInfo;
                if (info != null) await _deleteData(info.sGameId, info.lArchiveId);
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        });

        /// <summary>
        /// Asks the server to load the chosen archive. On result 0 only that archive is marked in
        /// use. Results 1 and 2 have their own error texts, and any other result shows a generic
        /// error.
        /// </summary>
        public DelegateCommand CMDLoadDataClicked => _cmdLoadDataClicked ??= new DelegateCommand(o =>
        {
            try
            {
                var info = o as ArchiveInfo;
                if (info != null)
                    GetOp().SendProtocolPack(ProtocolId.PROTOCOL_CHOOSE_ARCHIVE,
                        ProtocolId.PROTOCOL_CHOOSE_ARCHIVE_RES,
                        new ChooseArchive { archiveId = info.lArchiveId.ToString() },
                        bytes =>
                        {
                            try
                            {
                                var szTitle = "";
                                var szDesc = "";

                                var rsp = CP.MainFrame.Utility.JceSerialize.FromBytes<ChooseArchiveResponse>(bytes);
                                if (rsp.archiveResult == 0)
                                {
                                    var archiveList = ArchiveList;
                                    foreach (var data in archiveList)
                                        data.bIsUsed = info.lArchiveId == data.lArchiveId;
                                    ArchiveList = archiveList;

                                    szTitle = "成功";
                                    szDesc = "加载成功";
                                }
                                else if (1 == rsp.archiveResult)
                                {
                                    szTitle = "错误";
                                    szDesc = "存档不存在";
                                }
                                else if (2 == rsp.archiveResult)
                                {
                                    szTitle = "错误";
                                    szDesc = "请求超时";
                                }
                                else
                                {
                                    szTitle = "错误";
                                    szDesc = "未知错误";
                                }

                                AlertPopupHelper.Raw.ParentWnd(_gameWnd).Title(szTitle).Content(szDesc).Ok("确定").Show();
                            }
                            catch (Exception e)
                            {
                                Logging.Impl.Exception(e.Message);
                            }
                        });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        });

        public ObservableCollection<ArchiveInfo> ArchiveList
        {
            get => _archiveList;
            set => Set(nameof(ArchiveList), ref _archiveList, value);
        }

        /// <summary>
        /// Bindable row for one saved archive, built from the server's archive list in _getData.
        /// </summary>
        public class ArchiveInfo : ViewModelBase
        {
            private long _lArchiveId;

            private string _sArchiveKey = "";

            private bool _bIsUsed;

            private long _lCreationTime;

            private int _iArchiveSize;

            private string _sGameId = "";

            public long lArchiveId
            {
                get => _lArchiveId;
                set => Set(nameof(lArchiveId), ref _lArchiveId, value);
            }

            public string sArchiveKey
            {
                get => _sArchiveKey;
                set => Set(nameof(sArchiveKey), ref _sArchiveKey, value);
            }

            public bool bIsUsed
            {
                get => _bIsUsed;
                set => Set(nameof(bIsUsed), ref _bIsUsed, value);
            }

            public long lCreationTime
            {
                get => _lCreationTime;
                set => Set(nameof(lCreationTime), ref _lCreationTime, value);
            }

            public int iArchiveSize
            {
                get => _iArchiveSize;
                set => Set(nameof(iArchiveSize), ref _iArchiveSize, value);
            }

            public string sGameId
            {
                get => _sGameId;
                set => Set(nameof(sGameId), ref _sGameId, value);
            }
        }

        /// <summary>
        /// Requests the archive list for the current game and replaces ArchiveList on the UI
        /// thread. A null or failed reply is raised as an exception, logged, and gives false.
        /// </summary>
        private async Task<bool> _getData(string gameID)
        {
            try
            {
                var rsp = await cloudgameui.getArchiveList(new GetArchiveListReq
                {
                    tId = CenterInfo.Instance.UserId(),
                    sGameId = _op.GetGameInfo().tShowInfo.sGameId
                });
                if (rsp == null) throw new Exception("rsp is null!");
                if (0 != rsp.iSuccess) throw new Exception("get arch list failed!");
                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    ArchiveList = new ObservableCollection<ArchiveInfo>(rsp.rsp.vArchiveList.Select(arch =>
                        new ArchiveInfo
                        {
                            lArchiveId = arch.lArchiveId,
                            lCreationTime = arch.lCreationTime,
                            bIsUsed = false,
                            iArchiveSize = arch.iArchiveSize,
                            sArchiveKey = arch.sArchiveKey,
                            sGameId = arch.sGameId
                        }));
                });
                return true;
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }

            return false;
        }

        /// <summary>
        /// On success removes the deleted archive from the bound list by rebuilding it without that
        /// id. Failures are logged.
        /// </summary>
        private async Task<bool> _deleteData(string gameID, long archID)
        {
            try
            {
                var rsp = await cloudgameui.delArchiveById(new DelArchiveByIdReq
                {
                    tId = CenterInfo.Instance.UserId(),
                    sGameId = gameID,
                    lArchiveId = archID
                });
                if (rsp == null) throw new Exception("rsp is null!");
                if (0 != rsp.iSuccess) throw new Exception("del arch failed!");
                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    ArchiveList =
                        new ObservableCollection<ArchiveInfo>(
                            ArchiveList.Where(arch => !(arch.lArchiveId == archID)));
                });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }

            return false;
        }

        public InputWrapper.SendMouseInfoEventHandler SendMouseInfoEvent { get; protected set; }

        public InputWrapper.SendJoystickEventHandler SendJoystickEvent { get; protected set; }

        public delegate void DelegateOnCloudReady();

        internal delegate void ProtocolEventDelegate(byte[] content);

        public DelegateOnCloudReady OnCloudReadyDelegate { get; protected set; }

        /// <summary>
        /// Clears known gamepads and binds the delegates that StartListening later hands to the
        /// native input hook.
        /// </summary>
        private void InitInput()
        {
            joysticks_.Clear();
            SendMouseInfoEvent += _onSendMouseEvent;
            SendJoystickEvent += _onSendJoystickEvent;
            OnCloudReadyDelegate += _onCloudReady;
        }

        /// <summary>
        /// Hooks the host window. Closing removes the input hook and turns the input method back
        /// on. Activation and mouse-down enable the local cursor, and deactivation disables it.
        /// </summary>
        internal void OnHostLoaded(Window host)
        {
            host_ = new WindowInteropHelper(host).Handle;
            host.Closing += (sender, args) =>
            {
                StopListening();
                if (InputMethod.Current != null)
                    InputMethod.Current.ImeState = InputMethodState.On;
            };
            host.Activated += (sender, args) =>
            {
                InputWrapper.InputWrapper_SetWindowActiveState(true);
                InputWrapper.InputWrapper_ConfigLocalCursor(true, true);
            };
            host.Deactivated += (sender, args) =>
            {
                InputWrapper.InputWrapper_SetWindowActiveState(false);
                InputWrapper.InputWrapper_ConfigLocalCursor(true, false);
            };
            host.PreviewMouseDown += (sender, args) =>
            {
                InputWrapper.InputWrapper_SetWindowActiveState(true);
                InputWrapper.InputWrapper_ConfigLocalCursor(true, true);
                RefreshCursor();
            };
            // Ten consecutive Escape KeyDowns, which holding the key produces through auto-repeat,
            // switch the local cursor setting off. Releasing Escape resets the count.
            host.KeyDown += (sender, args) =>
            {
                if (args.Key == Key.Escape)
                {
                    ++esc_count_;
                    if (esc_count_ == 10) InputWrapper.InputWrapper_ConfigLocalCursor(true, false);
                }
            };
            host.KeyUp += (sender, args) =>
            {
                if (args.Key == Key.Escape) esc_count_ = 0;
            };
        }

        /// <summary>
        /// Installs the input hook on the host handle, then sets the video rectangle last reported
        /// by the helper. Relative mouse mode is on only when iMouseType is 1. A failed hook is
        /// logged, and the remaining setup still runs.
        /// </summary>
        internal void StartListening()
        {
            if (InputWrapper.InputWrapper_InitHook(host_, SendMouseInfoEvent, SendJoystickEvent) !=
                InputWrapper.CallResult_OK) Logging.Impl.Error("start listening input failed.");
            InputWrapper.InputWrapper_SetVideoPos(left_, top_, width_, height_);
            InputWrapper.InputWrapper_SetHostTopLeft(0, 0);
            InputWrapper.InputWrapper_SetMouseRelativeMode(tGameInfo.tRunInfo.iMouseType == 1);
        }

        internal void StopListening()
        {
            InputWrapper.InputWrapper_UnInitHook();
        }

        private void _onCloudReady()
        {
            try
            {
                Logging.Impl.Info("on cloud ready.");
                StartListening();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies length bytes from native memory into a managed array, then routes by type code.
        /// Unknown codes are ignored, but every event, known or not, restarts the idle timer.
        /// </summary>
        private void _onSendJoystickEvent(int type, IntPtr data, int length)
        {
            var content = new byte[length];
            Marshal.Copy(data, content, 0, length);
            switch (type)
            {
                case 1541:
                    _onGamePadAdded(content);
                    break;
                case 1542:
                    _onGamePadRemoved(content);
                    break;
                case 1:
                    _onGamePadHatEvent(content);
                    break;
                case 2:
                    _onGamePadStickEvent(content);
                    break;
                case 4:
                    _onGamePadShoulderEvent(content);
                    break;
                case 3:
                    _onGamePadTriggerEvent(content);
                    break;
                case 0:
                    _onGamePadButtonEvent(content);
                    break;
            }

            ResetKickCount();
        }

        /// <summary>
        /// Ignores a pad that is already plugged in. Otherwise it stores a new Joystick for the
        /// InstanceID and asks the server to plug it in. Code 0 records the server id, and any
        /// other code removes the entry again.
        /// </summary>
        private void _onGamePadAdded(byte[] content)
        {
            try
            {
                var jta = JceSerialize.FromBytes<Joystick.JoystickAdded>(content);
                if (jta == null)
                {
                    Logging.Impl.Error("invalid joystick add event.");
                    return;
                }

                if (joysticks_.TryGetValue(jta.InstanceID, out var js))
                {
                    if (js.IsPlugined)
                    {
                        Logging.Impl.Info($"already plugin joystick:{jta.InstanceID}");
                        return;
                    }
                }

                Logging.Impl.Info($"start game pad plugin:{jta.InstanceID}");
                var jt = new Game.Control.Joystick(jta.InstanceID, jta.Axes, jta.Balls, jta.Hats, jta.Buttons);
                joysticks_[jta.InstanceID] = jt;
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_PLUGIN, ProtocolId.PROTOCOL_GAMEPAD_PLUGIN_RES,
                    new GamePadPlugInReq { sn = jta.InstanceID }, bytes =>
                    {
                        try
                        {
                            var rsp = CP.MainFrame.Utility.JceSerialize.FromBytes<GamePadRes>(bytes);
                            if (rsp != null)
                            {
                                if (0 == rsp.code)
                                    jt.SetJoystickPlugined(rsp.id);
                                else
                                {
                                    Logging.Impl.Error($"plugin game pad failed:{rsp.code}");
                                    joysticks_.TryRemove(jta.InstanceID, out _);
                                }

                                Logging.Impl.Info(
                                    $"GamePad plug result =>{rsp.code},sn==>{rsp.sn},id==>{rsp.id},pad instance:{jta.InstanceID}");
                            }
                            else
                            {
                                Logging.Impl.Error("game pad plugin failed on null response.");
                            }
                        }
                        catch
                        {
                        }
                    });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        /// <summary>
        /// Sends an unplug for the pad's serial number. The local entry is removed after any
        /// decodable reply, whatever its code.
        /// </summary>
        private void _onGamePadRemoved(byte[] bytes)
        {
            try
            {
                var jt = JceSerialize.FromBytes<Joystick.JoystickRemoved>(bytes);
                if (jt == null)
                {
                    Logging.Impl.Error("invalid remove joystick event.");
                    return;
                }

                if (!joysticks_.TryGetValue(jt.InstanceID, out var j))
                {
                    Logging.Impl.Error($"Couldn't find joystick:{jt.InstanceID}");
                    return;
                }

                Logging.Impl.Info($"start game pad un-plugin:{j.InstanceId}");
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_UNPLUG_EX,
                    ProtocolId.PROTOCOL_GAMEPAD_UNPLUG_EX_RES, new GamePadUnPlugInReq { id = j.SerialNumber }, b =>
                    {
                        try
                        {
                            var rsp = CP.MainFrame.Utility.JceSerialize.FromBytes<GamePadRes>(b);
                            Logging.Impl.Info($"GamePad unplug result =>{rsp.code}");
                            joysticks_.TryRemove(j.InstanceId, out _);
                        }
                        catch (Exception e)
                        {
                            Logging.Impl.Exception(e.Message);
                        }
                    });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        /// <summary>
        /// Hat, button and shoulder events send the index with press set to the status. Stick
        /// events send X and Y as v1 and v2, and trigger events send the status as v1.
        /// </summary>
        private void _onGamePadHatEvent(byte[] content)
        {
            try
            {
                var evt = JceSerialize.FromBytes<Joystick.JoystickEvent>(content);
                if (evt == null)
                {
                    Logging.Impl.Error("invalid joystick hat event.");
                    return;
                }

                if (!joysticks_.ContainsKey(evt.InstanceID))
                {
                    Logging.Impl.Error("Couldn't find joystick.");
                    return;
                }

                var j = joysticks_[evt.InstanceID];
                Logging.Impl.Info($"hat event,id:{j.InstanceId},btn:{evt.InputIndex},status:{evt.InputStatus}");
                var ge = new GamePadEvent
                {
                    pad_id = j.SerialNumber,
                    inputs = new List<GamePadInput>
                    {
                        new GamePadInput
                        {
                            btn = evt.InputIndex,
                            press = evt.InputStatus
                        }
                    }
                };
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_EVENT, JceSerialize.ToBytes(ge));
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void _onGamePadButtonEvent(byte[] content)
        {
            try
            {
                var evt = JceSerialize.FromBytes<Joystick.JoystickEvent>(content);
                if (evt == null)
                {
                    Logging.Impl.Error("invalid button event.");
                    return;
                }

                if (!joysticks_.ContainsKey(evt.InstanceID))
                {
                    Logging.Impl.Error("Couldn't find joystick.");
                    return;
                }

                var j = joysticks_[evt.InstanceID];
                Logging.Impl.Info($"button event,id:{j.InstanceId},btn:{evt.InputIndex},status:{evt.InputStatus}");
                var ge = new GamePadEvent
                {
                    pad_id = j.SerialNumber,
                    inputs = new List<GamePadInput>
                    {
                        new GamePadInput
                        {
                            btn = evt.InputIndex,
                            press = evt.InputStatus
                        }
                    }
                };
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_EVENT, JceSerialize.ToBytes(ge));
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void _onGamePadStickEvent(byte[] content)
        {
            try
            {
                var evt = JceSerialize.FromBytes<Joystick.JoystickEvent>(content);
                if (evt == null)
                {
                    Logging.Impl.Error("invalid stick event.");
                    return;
                }

                if (!joysticks_.ContainsKey(evt.InstanceID))
                {
                    Logging.Impl.Error("Couldn't find joystick.");
                    return;
                }

                var j = joysticks_[evt.InstanceID];
                Logging.Impl.Info(
                    $"stick event,id:{j.InstanceId},btn:{evt.InputIndex},status:{evt.InputStatus},X:{evt.X},Y:{evt.Y}");
                var ge = new GamePadEvent
                {
                    pad_id = j.SerialNumber,
                    inputs = new List<GamePadInput>
                    {
                        new GamePadInput
                        {
                            btn = evt.InputIndex,
                            v1 = evt.X,
                            v2 = evt.Y
                        }
                    }
                };
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_EVENT, JceSerialize.ToBytes(ge));
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void _onGamePadTriggerEvent(byte[] content)
        {
            try
            {
                var evt = JceSerialize.FromBytes<Joystick.JoystickEvent>(content);
                if (evt == null)
                {
                    Logging.Impl.Error("invalid trigger event.");
                    return;
                }

                if (!joysticks_.ContainsKey(evt.InstanceID))
                {
                    Logging.Impl.Error("Couldn't find joystick.");
                    return;
                }

                var j = joysticks_[evt.InstanceID];
                Logging.Impl.Info($"trigger event,id:{j.InstanceId},btn:{evt.InputIndex},status:{evt.InputStatus}");
                var ge = new GamePadEvent
                {
                    pad_id = j.SerialNumber,
                    inputs = new List<GamePadInput>
                    {
                        new GamePadInput
                        {
                            btn = evt.InputIndex,
                            v1 = evt.InputStatus
                        }
                    }
                };
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_EVENT, JceSerialize.ToBytes(ge));
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void _onGamePadShoulderEvent(byte[] content)
        {
            try
            {
                var evt = JceSerialize.FromBytes<Joystick.JoystickEvent>(content);
                if (evt == null)
                {
                    Logging.Impl.Error("invalid shoulder event.");
                    return;
                }

                if (!joysticks_.ContainsKey(evt.InstanceID))
                {
                    Logging.Impl.Error("Couldn't find joystick.");
                    return;
                }

                var j = joysticks_[evt.InstanceID];
                Logging.Impl.Info($"shoulder event,id:{j.InstanceId},btn:{evt.InputIndex},status:{evt.InputStatus}");
                var ge = new GamePadEvent
                {
                    pad_id = j.SerialNumber,
                    inputs = new List<GamePadInput>
                    {
                        new GamePadInput
                        {
                            btn = evt.InputIndex,
                            press = evt.InputStatus
                        }
                    }
                };
                GetOp().SendProtocolPack(ProtocolId.PROTOCOL_GAMEPAD_EVENT, JceSerialize.ToBytes(ge));
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        public long TimeRemain
        {
            get => _timeRemain;
            set => Set(nameof(TimeRemain), ref _timeRemain, value);
        }

        public bool IsLastOneMin
        {
            get => isLastOneMin;
            set => Set(nameof(IsLastOneMin), ref isLastOneMin, value);
        }

        public bool IsLastTenMin
        {
            get => isLastTenMin;
            set => Set(nameof(IsLastTenMin), ref isLastTenMin, value);
        }

        public long RemainHours
        {
            get => _remainHours;
            set => Set(nameof(RemainHours), ref _remainHours, value);
        }

        public long RemainMinutes
        {
            get => _remainMinutes;
            set => Set(nameof(RemainMinutes), ref _remainMinutes, value);
        }

        public bool ShowTrial
        {
            get => _showTrial;
            set => Set(nameof(ShowTrial), ref _showTrial, value);
        }

        /// <summary>
        /// Subscribes OnTimeLimitNotice to push id 1032004. UnRegisterPush removes the same
        /// handler.
        /// </summary>
        internal void RegisterPush()
        {
            MsgServer.Instance.RegisterPush(1032004, OnTimeLimitNotice);
        }

        internal void UnRegisterPush()
        {
            MsgServer.Instance.UnRegisterPush(1032004, OnTimeLimitNotice);
        }

        /// <summary>
        /// Status 3 exits the game and shows a notice. Any other status updates remaining play and
        /// trial time and the warning flags.
        /// </summary>
        private void OnTimeLimitNotice(List<byte> bytes)
        {
            try
            {
                var rsp = Wup.WupHelper.ByteToResp<CloudGameTimeLimitNotice>(bytes.ToArray());
                if (rsp == null)
                {
                    Logging.Impl.Error("rsp is null.");
                    return;
                }

                Logging.Impl.Info(
                    $"status:{rsp.iLimitStatus},time:{rsp.lAvailableTime},trial:{rsp.lTrialTime}");
                if (rsp.iLimitStatus == 3)
                {
                    Logging.Impl.Info("not more play time.");

                    DispatcherHelper.InvokeOnUIAsync(() =>
                    {
                        Exit();
                        CP.MainFrame.Module.My.ViewModel.QRCodeHelper.Raw.Owner(Application.Current.MainWindow).Title("游戏时长用尽, 已退出游戏").Show();
                    });
                }
                else
                {
                    TimeRemain = rsp.lAvailableTime;
                    iRemainSec = rsp.lTrialTime;
                    // Seconds split into hours and minutes: 5430 gives 5430 / 3600 = 1 hour and
                    // 5430 / 60 % 60 = 30 minutes.
                    RemainMinutes = TimeRemain / 60 % 60;
                    RemainHours = TimeRemain / 60 / 60;
                    if (rsp.iLimitStatus == 1)
                    {
                        DispatcherHelper.InvokeOnUIAsync(() =>
                        {
                            // With status 1, a remaining time from 61 to 600 seconds opens the
                            // ten-minute warning once. Under 60 the one-minute warning opens. The
                            // popup opens only when iTrialType is 0, and a value of exactly 60
                            // matches neither branch.
                            if (TimeRemain > 60 && TimeRemain <= 600 && !_showTenMinTip)
                            {
                                _showTenMinTip = true;
                                IsLastTenMin = true;
                                _gameWnd.GetToolWnd().TimeLimitPopup.IsOpen = iTrialType == 0;
                            }
                            else if (TimeRemain < 60)
                            {
                                IsLastTenMin = false;
                                IsLastOneMin = true;
                                _gameWnd.GetToolWnd().TimeLimitPopup.IsOpen = iTrialType == 0;
                                IsLastOneMin = true;
                            }
                        });
                    }

                    // For trials, the trial badge shows while trial seconds are fewer than the
                    // available play time. Other sessions always hide it.
                    if (iTrialType == 1)
                        ShowTrial = iRemainSec < TimeRemain;
                    else
                        ShowTrial = false;
                }
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }
    }
}
