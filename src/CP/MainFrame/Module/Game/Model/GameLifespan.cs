/*
 * Names for the numbers that the lifespan and launch-time reports carry. Each lifespan point is
 * the GameLifespanEvent key of that step; the launch-time steps are the bits that the other
 * callers pass raw (queue 1, pull time 16, pull result 32); a phase is the sub error folded into
 * an error code by GameLifespanEvent.GetErrorCode.
 */
namespace CP.MainFrame.Module.Game.Model
{
    public enum GameLifespanPoint
    {
        LAUNCH_STEP = GameLifespanEvent.EventKey_StartQueue,
        LAUNCH_AFTER_QUEUE = GameLifespanEvent.EventKey_QueueFinishWithoutPopup,
        LAUNCH_WAIT_QUEUE = GameLifespanEvent.EventKey_Queueing,
        LAUNCH_IS_QUEUE = GameLifespanEvent.EventKey_QueueFinish,
        LAUNCH_SEND_START_CMD = GameLifespanEvent.EventKey_SendStartGameReq,
        LAUNCH_AFTER_SEND_START_CMD = GameLifespanEvent.EventKey_RecvStartGameRsp,
        LAUNCH_INNER_WEBSOCKET = GameLifespanEvent.EventKey_ConnectWebSocket,
        LAUNCH_WEBSOCKET_FINISH = GameLifespanEvent.EventKey_ConnectWebSocketSuccess,
        LAUNCH_PACK_COMMAND = GameLifespanEvent.EventKey_WebSocketLoginSuccess,
        LAUNCH_PING_COMMAND = GameLifespanEvent.EventKey_SendHelloReq,
        LAUNCH_SEND_EARLY_PACK = GameLifespanEvent.EventKey_RecvHelloRsp,
        LAUNCH_ENCODE = GameLifespanEvent.EventKey_SendCodecReq,
        LAUNCH_GET_CLOUD_STREAM = GameLifespanEvent.EventKey_RecvPullStream,
        LAUNCH_USER_CANCEL = GameLifespanEvent.EventKey_IncompleteStartAndExit,
        LAUNCH_NOT_FINISH = GameLifespanEvent.EventKey_RunGameError,

        LAUNCH_STEP_1_ENQUEUE = 1,
        LAUNCH_STEP_3_CONFIRMTIME_1 = 2,
        LAUNCH_STEP_4_SENTCOMMAND = 4,
        LAUNCH_STEP_5_CODING = 8,
    }

    public static class GameLifespanPhase
    {
        public const int FAILURE = GameLifespanEvent.SubError_NetError;
        public const int TIMEOUT = GameLifespanEvent.SubError_Timeout;
        public const int NULL_RESPONSE = GameLifespanEvent.SubError_NullRsp;
        public const int RETURN_ERROR = GameLifespanEvent.SubError_ResponCode;
    }

    /// <summary>
    /// Lifespan points reported by the game window.
    /// </summary>
    public enum GameClientError
    {
        ExitGameWhenPulling = GameLifespanEvent.EventKey_IncompleteStartAndExit,
        CreatePlayerFailed = GameLifespanEvent.EventKey_RunGameError,
        ReturnClientResponseError = GameLifespanEvent.EventKey_RunGameError,
        ClientError = GameLifespanEvent.EventKey_RunGameError,
        RestartGame = GameLifespanEvent.EventKey_RebootGame,
        NormalExit = GameLifespanEvent.EventKey_ExitGame,
        NormalExitOnTrialEnded = GameLifespanEvent.EventKey_ExitGameTrial,
    }
}
