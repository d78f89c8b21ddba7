namespace CP.MainFrame.Module.Game
{
    /// <summary>
    /// 云游戏状态; None(0)也用作游戏列表的第一页
    /// </summary>
    internal enum CloudGameStatus
    {
        None = 0,
    }
}
