/*
 * Fixed command numbers for the pipe to the player process. Both sides must agree on them, so
 * existing values must not be changed or reused.
 */
namespace CP.IPC.Protocol
{
    // 与播放器进程之间的管道命令
    public enum ProtocolID
    {
        UpdateFPS = 1,                      // 播放器 -> 客户端
        TransferAsyncStreamStatistics = 2,
        VideoSizeChanged = 3,
        AudioDataChanged = 4,
        VideoRequireAnIFrame = 5,
        UpdateAVConfig = 6,
        PlayEventNotice = 7,
        CallSDKAPI = 8,
        UpdateResolutionType = 9,           // 客户端 -> 播放器
        StartLiveStreamReq = 10,
        EndLiveStreamReq = 11,
        SetMicphoneStatus = 12,
        BitrateChanged = 13
    }
}
