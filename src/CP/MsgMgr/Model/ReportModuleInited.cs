namespace CP.MsgMgr.Model
{
    /// <summary>
    /// 上报模块已就绪 (ThDispatcher消息)
    /// </summary>
    public class ReportModuleInited
    {
    }
}
