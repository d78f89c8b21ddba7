/*
 * Cloud-game push event kinds, numbered from 1: GameBlock is 2, QueueTimeout 3.
 */
namespace ZENTERIX
{
    // 云游戏事件推送类型
    public enum CloudGameEventType
    {
        Offline = 1,                              // 服务器下线
        GameBlock,                                // 游戏被封禁
        QueueTimeout                              // 排队超时
    }
}
