/*
 * Holds the shared vocabulary of a game session: event keys and sub error codes for each stage of
 * queueing, launching and playing, tick stamps for the launch steps, the parameters a launch
 * starts from, and the delay items of a latency report. GameLifespanEvent is static, so its
 * session id and codes are shared by every caller. GetErrorCode folds an event key and a sub error
 * into one number. GameTimeStatics and TsReportItem are plain records that take their defaults
 * when created and are written later by their users.
 */
using System.Collections.Generic;

namespace CP.MainFrame.Module.Game.Model
{
    /// <summary>
    /// Event keys are grouped by thousands: 1xxx for queueing, 2xxx for starting the game and its
    /// connections, and 3xxx for play. In each group the key ending in 999 is the catch-all error.
    /// </summary>
    public static class GameLifespanEvent
    {
        #region global
        /// <summary>
        /// Static and settable from anywhere, so one value is shared across the whole process until
        /// it is set again.
        /// </summary>
        public static string sSessionId { get; set; }            //sessionid
        #endregion

        #region Queue
        public const int EventKey_FetchQueueInfo            = 1010;      //获取排队数据结果
        public const int EventKey_HasQueueInfo              = 1020;      //有排队相关信息
        public const int EventKey_FetchRunningGameInfo      = 1030;      //获取正在运行的游戏数据结果
        public const int EventKey_JoinRunningGame           = 1040;      //加入正在运行的游戏
        public const int EventKey_CancelRunningGame         = 1041;      //取消加入正在运行的游戏
        public const int EventKey_StartQueue                = 1050;      //开始排队
        public const int EventKey_QueueFinishWithoutPopup   = 1060;      //排队结束但是无需弹窗确认
        public const int EventKey_Queueing                  = 1070;      //排队轮询结果
        public const int EventKey_CancelQueueing            = 1080;      //取消排队
        public const int EventKey_QueueFinish               = 1090;      //排队结束
        public const int EventKey_QueueFinishAndStartGame   = 1100;      //确认开始游戏
        public const int EventKey_QueueFinishButTimeout     = 1110;      //排队结束确认超时
        public const int EventKey_QueueFinishButCancelGame  = 1120;      //排队结束确认取消
        public const int EventKey_QueueError                = 1999;      //排队异常

        //子错误码
        public const int SubError_Unknown               = 1;        //未知错误，因为没有相应的protocol结果码
        public const int SubError_Timeout               = 2;        //请求超时
        public const int SubError_NetError              = 3;        //网络错误
        public const int SubError_ResumeQueueFailed     = 4;        //恢复排队失败
        public const int SubError_NullRsp               = 5;        //返回值为null
        public const int SubError_CreateProcess         = 6;        //拉起进程失败
        public const int SubError_ResponCode            = 7;        //返回值错误
        #endregion

        #region Game
        public const int EventKey_SendStartGameReq          = 2010;      //发起开始游戏请求
        public const int EventKey_RecvStartGameRsp          = 2020;      //收到开始游戏回包
        public const int EventKey_ConnectWebSocket          = 2030;      //发起连接websocket
        public const int EventKey_ConnectWebSocketSuccess   = 2040;      //websocket连接成功
        public const int EventKey_SendRunningGameReq        = 2050;      //发起游戏数据请求
        public const int EventKey_RecvRunningGameRsp        = 2060;      //收到游戏数据回包
        public const int EventKey_ConnectControlWebSocket   = 2070;      //连接控制websocket
        public const int EventKey_ConnectControlWebSocketSuccess = 2080; //建立连接
        public const int EventKey_WebSocketLoginSuccess     = 2090;      //ws登录ok
        public const int EventKey_SendHelloReq              = 2100;      //发送hello请求
        public const int EventKey_RecvHelloRsp              = 2110;      //收到hello回复
        public const int EventKey_SendCodecReq              = 2120;      //发送解码请求
        public const int EventKey_RecvCodecRsp              = 2130;      //收到解码回复
        public const int EventKey_RecvPullStream            = 2140;      //收到拉流请求
        public const int EventKey_CallSDKInterface          = 2150;      //调用player sdk
        public const int EventKey_PullStreamSuccess         = 2160;      //拉流成功
        public const int EventKey_IncompleteStartAndExit    = 2170;      //不完整的启动，进程异常退出
        public const int EventKey_RunGameError              = 2999;      //通用异常
        #endregion

        #region PlayingGame
        public const int EventKey_RebootGame             = 3000;     //推出后重启游戏
        public const int EventKey_ExitGame               = 3010;     //正常推出游戏
        public const int EventKey_ExitGameTrial          = 3020;     //提示体验时间到
        public const int EventKey_ExitGameSteam          = 3030;     //继续用最初的拉起方式启动游戏
        public const int EventKey_PlayError              = 3999;     //游戏中通用异常
        #endregion

        /// <summary>
        /// Shifts the key two decimal places and adds the sub error. For example,
        /// EventKey_QueueError 1999 with SubError_Timeout 2 gives 199902. The key reads back as
        /// code / 100 and the sub error as code % 100, as long as the sub error is 0 to 99.
        /// </summary>
        public static int GetErrorCode(int eventKey, int subError) => eventKey * 100 + subError;
    }

    /// <summary>
    /// Every stamp starts at creation time in DateTime ticks of 100 ns, so a stamp that is never
    /// written reads as that moment. A step's duration is the difference of two stamps; for
    /// example, 25,000,000 ticks is 2.5 s.
    /// </summary>
    internal class GameTimeStatics
    {
        internal long LaunchTime { get; set; } = System.DateTime.Now.Ticks;            //游戏启动开始时间
        internal long QueueEndTime { get; set; } = System.DateTime.Now.Ticks;          //排队结束时间点
        internal long ConfirmEndTime { get; set; } = System.DateTime.Now.Ticks;        //授权结束时间点
        internal long SendCommandTime { get; set; } = System.DateTime.Now.Ticks;       //游戏授权信息发送(发送游戏命令)时间点
        internal long SendEncodeTime { get; set; } = System.DateTime.Now.Ticks;        //发起解码参数请求的时间点
        internal long FirstFrameTime { get; set; } = System.DateTime.Now.Ticks;        //游戏第一帧显示时间点
    }

    /// <summary>
    /// Carries the launch source together with tGameShowInfo and sTestIp into the start path.
    /// </summary>
    internal class StartParams
    {
        public SourceFrom From { get; set; }
        public GameShowInfo tGameShowInfo { get; set; }
        public string sTestIp { get; set; }
    }

    #region Ts InfoItem
    /// <summary>
    /// Names one delay and pairs it with the two ids given. lTs is not set by the constructor and
    /// stays 0 until written.
    /// </summary>
    public class TsInfoBase
    {
        public string sTargetName = "";
        public int iId1;
        public int iId2;
        public long lTs;
        public TsInfoBase(int id1, int id2, string sName)
        {
            sTargetName = sName;
            iId1 = id1;
            iId2 = id2;
        }
    }
    /// <summary>
    /// A report holds the fixed list of named delays plus two signal delay fields that start at 0.
    /// </summary>
    public class TsReportItem
    {
        public List<TsInfoBase> vTsInfoList = new List<TsInfoBase>();
        public long lSignalDelay;
        public long lClientSignalDelay;

        /// <summary>
        /// Fills the list in a fixed order, with TotalDelay first and ClientRenderDelay last, so
        /// every new report starts with the same twelve entries. Anything that matches entries by
        /// index relies on this order.
        /// </summary>
        public TsReportItem()
        {
            try
            {
                vTsInfoList.Add(new TsInfoBase(64, 20, "TotalDelay"));                      //总延时
                vTsInfoList.Add(new TsInfoBase(24, 23, "CloudRenderDelay"));                //云渲染延时
                vTsInfoList.Add(new TsInfoBase(40, 24, "CloudCpatureDelay"));               //云端截屏+渲染耗时
                vTsInfoList.Add(new TsInfoBase(44, 40, "CloudEncodeDela"));                 //云端编码耗时
                vTsInfoList.Add(new TsInfoBase(50, 46, "CloudUplinkDelay"));                //云端发送耗时
                vTsInfoList.Add(new TsInfoBase(65, 50, "ClientDownLinkDelay"));             //客户端收流延时
                vTsInfoList.Add(new TsInfoBase(65, 46, "ClientLinkDelay"));                 //客户端链路耗时
                vTsInfoList.Add(new TsInfoBase(51, 50, "VPRecvToSendDelay"));               //VP转发耗时
                vTsInfoList.Add(new TsInfoBase(67, 66, "ClientRecvToOnEncodeDelay"));       //客户端收包组包耗时
                vTsInfoList.Add(new TsInfoBase(68, 67, "ClientRecvToDecodeDelay"));         //客户端On encode到开始解码的耗时
                vTsInfoList.Add(new TsInfoBase(63, 68, "ClientDecodeDelay"));               //客户端解码耗时
                vTsInfoList.Add(new TsInfoBase(64, 63, "ClientRenderDelay"));
            }
            catch
            {
            }
        }
    }
    #endregion
}
