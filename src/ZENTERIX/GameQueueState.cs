namespace ZENTERIX
{
    // 排队状态
    public enum GameQueueState
    {
        NotInQueue = 0,                           // 不在队列中
        Normal,                                   // 排队结束, 可以进入游戏
        InQueue,                                  // 排队中
        GameException,                            // 排队异常
        GameTimeout                               // 排队心跳超时
    }
}
