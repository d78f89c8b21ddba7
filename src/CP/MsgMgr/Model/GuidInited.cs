namespace CP.MsgMgr.Model
{
    /// <summary>
    /// 设备ID已就绪 (ThDispatcher消息)
    /// </summary>
    public class GuidInited
    {
    }
}
