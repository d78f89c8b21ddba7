/*
 * Declares the enumerations that steer a game session: the outcome codes of a launch flow, the
 * session state, the message ids exchanged with the cloud side, where a launch started from, and
 * why a session stopped. Every member has an explicit value, so the numbers, not the declaration
 * order, are what get stored or compared.
 */
using System;

namespace CP.MainFrame.Module.Game.Model
{
    /// <summary>
    /// Negative values are failures, 0 is success, and positive values are outcomes caused by the
    /// user. Failures are grouped by ten thousands: -10000 for queueing, -11000 for the CGQMS cases
    /// and -20000 for the game, with each group's round value as its generic case.
    /// </summary>
    public enum GameFlowResult
    {
        FAILURE_GAME_CLOUDGAME_CLOSED = -20003,
        FAILURE_GAME_PROXY_SERVER_NOT_CONNECT = -20002,
        FAILURE_GAME_HELLO_NOT_RESPONSE = -20001,
        FAILURE_GAME = -20000,
        FAILURE_QUEUE_CGQMS_HEART_TIMEOUT = -11003,
        FAILURE_QUEUE_CGQMS_ERR = -11002,
        FAILURE_QUEUE_CGQMS_INVALID = -11001,
        FAILURE_QUEUE_CGQMS = -11000,
        FAILURE_QUEUE_AREA_NO_RESOURCE = -10006,
        FAILURE_QUEUE_UNKNOWNERR = -10005,
        FAILURE_QUEUE_NOPRIVILEGE = -10004,
        FAILURE_QUEUE_NONE = -10003,
        FAILURE_QUEUE_INQUEUE = -10002,
        FAILURE_QUEUE_INGAME = -10001,
        FAILURE_QUEUE = -10000,
        FAILURE_BYTAF = FAILURE_GAME_CLOUDGAME_CLOSED,
        FAILURE_REMOTEPLAYER = FAILURE_GAME_PROXY_SERVER_NOT_CONNECT,
        FAILURE_CONNECT = FAILURE_GAME_HELLO_NOT_RESPONSE,
        FAILURE_QUEUE_NOTINQUEUE = FAILURE_QUEUE_CGQMS_INVALID,
        FAILURE_QUEUE_EXCEPTION = FAILURE_QUEUE_CGQMS_ERR,
        FAILURE_QUEUE_TIMEOUT = FAILURE_QUEUE_CGQMS_HEART_TIMEOUT,
        FAILURE_ENQUEUE = FAILURE_QUEUE,
        FAILURE_USERCANCEL = USER_CANCEL_NOT_PURCHASED,
        SUCCESS = 0,
        /// <summary>
        /// Positive outcomes follow the same grouping: 10000 for queue results and 20000 for user
        /// cancels, with USER_IDLE_TIMEOUT alone at 1.
        /// </summary>
        USER_IDLE_TIMEOUT = 1,
        USER_QUEUE = 10000,
        USER_QUEUE_FINISH_CANCEL = 10001,
        USER_QUEUE_FINISH_TIMEOUT = 10002,
        USER_CANCEL = 20000,
        USER_CANCEL_START = 20001,
        USER_CANCEL_RESUME_GAME = 20002,
        USER_CANCEL_QUEUE = 20003,
        USER_CANCEL_NOT_PURCHASED = 20004,
    }

    /// <summary>
    /// States are numbered in declaration order from Ready at 0 to Stopped at 11, so a comparison
    /// such as state &gt;= Stopping selects only Stopping and Stopped.
    /// </summary>
    [Flags]
    internal enum GameState
    {
        Ready = 0,
        Queueing = 1,
        Starting = 2,
        Started = 3,
        Connecting = 4,
        Connected = 5,
        Running = 6,
        Disconnected = 7,
        Reconnecting = 8,
        Reconnected = 9,
        Stopping = 10,
        Stopped = 11,
    }

    /// <summary>
    /// Most requests are answered by the next id, for example PROTOCOL_COMMAND_REQUEST 1001 and
    /// PROTOCOL_COMMAND_REQUEST_RES 1002. The heartbeat pair runs the other way: 999 is answered by
    /// 998.
    /// </summary>
    internal enum ProtocolId
    {
        PROTOCOL_COMMAND_HEART_RES = 998,
        PROTOCOL_COMMAND_HEART = 999,
        PROTOCOL_COMMAND_CONTROL = 1000,
        PROTOCOL_COMMAND_REQUEST = 1001,
        PROTOCOL_COMMAND_REQUEST_RES = 1002,
        PROTOCOL_ENCODE_PARAMS = 1003,
        PROTOCOL_ENCODE_PARAMS_RES = 1004,
        PROTOCOL_NOTIFY_AVREADY = 1005,
        PROTOCOL_TSINFO = 1006,
        PROTOCOL_TSINFO_RES = 1007,
        PROTOCOL_TSINFOEX = 1008,
        PROTOCOL_TSINFOEX_RES = 1009,
        PROTOCOL_GAME_EXIT = 1010,
        PROTOCOL_GAMING_EVENT = 1011,
        PROTOCOL_GAME_RESTART = 1012,
        PROTOCOL_GAME_RESTART_RES = 1013,
        PROTOCOL_SERVER_INFO = 1014,
        PROTOCOL_SERVER_INFO_RES = 1015,
        PROTOCOL_GAMEPAD_PLUGIN = 1030,
        PROTOCOL_GAMEPAD_PLUGIN_RES = 1031,
        PROTOCOL_GAMEPAD_UNPLUG = 1032,
        PROTOCOL_GAMEPAD_UNPLUG_RES = 1033,
        PROTOCOL_GAMEPAD_EVENT = 1034,
        PROTOCOL_GAMEPAD_LEDNUMBER = 1035,
        PROTOCOL_GAMEPAD_LEDNUMBER_RES = 1036,
        PROTOCOL_GAMEPAD_VIBRATION = 1037,
        PROTOCOL_GAMEPAD_VIBRATION_RES = 1038,
        PROTOCOL_GAMEPAD_UNPLUG_EX = 1039,
        PROTOCOL_GAMEPAD_UNPLUG_EX_RES = 1040,
        PROTOCOL_MOUSE_EVENT_CONTROL_JCE = 1100,
        PROTOCOL_KEYBOARD_EVENT_CONTROL_JCE = 1101,
        PROTOCOL_TOUCH_EVENT_CONTROL_JCE = 1102,
        PROTOCOL_CLIPBOARD_EVENT_CONTROL_JCE = 1103,
        PROTOCOL_TEXT_EVENT_CONTROL_JCE = 1104,
        PROTOCOL_MOUSE_EVENT_CONTROL = 2000,
        PROTOCOL_KEYBOARD_EVENT_CONTROL = 2001,
        /// <summary>
        /// ENUM_BEGIN and ENUM_END bound the range 2009 to 2399, which holds the client messages
        /// declared between them.
        /// </summary>
        PROTOCOL_CLIENT_COMM_ENUM_BEGIN = 2009,
        PROTOCOL_CLOUD_CURSOR_EVENT = 2010,
        PROTOCOL_QUERY_CLOUD_CURSOR_REQ = 2011,
        PROTOCOL_MOBILE_KEYBOARD_SHOW_CONTROL = 2012,
        PROTOCOL_AUTO_GAME_LOGIN = 2013,
        PROTOCOL_AUTO_GAME_LOGIN_RES = 2014,
        PROTOCOL_FORCE_I_FRAME = 2015,
        PROTOCOL_FORCE_I_FRAME_RES = 2016,
        PROTOCOL_CLOUDGAME_COMMON_EVENT = 2017,
        PROTOCOL_CHOOSE_ARCHIVE = 2018,
        PROTOCOL_CHOOSE_ARCHIVE_RES = 2019,
        PROTOCOL_AM_STILL_HRER = 2020,
        PROTOCOL_CLIENT_COMM_ENUM_END = 2399,
    }

    internal enum SourceFrom
    {
        Unknown = 0,
        CustomGame = 1,
        TopBanner = 2,
        LastQueueInfo = 3,
        GameList = 4,
        History = 5,
        Search = 6,
    }

    [Flags]
    internal enum StopReason
    {
        Unknown = 0,
        QueueException = 1,
        QueueFinishTimeout = 2,
        QueueFinishCancel = 3,
        UserCancelForNoGame = 4,
        UserIdle = 5,
        UserCanceled = 6,
        UserCanceledQueue = 7,
        UserCanceledResumeGame = 8,
        StartGameFailed = 9,
        GameClosed = 10,
        WebsocketConnectFailed = 11,
        SayHelloFailed = 12,
        ProcessCrashed = 13,
        ApplicationQuit = 14,
        CloseByServer = 15,
        ReceivePullStreamTimeout = 16,
        PullStreamTimeout = 17,
    }
}
