/*
 * Sends a behaviour report whose name joins "hiisee", path and desc with spaces, with param passed
 * through.
 */
using ZenterixFX.Report;

namespace CP.MsgMgr.Utility
{
    /// <summary>
    /// 行为统计上报
    /// </summary>
    public static class HiiseeReport
    {
        public static void SendWithParams(string path, object param, string desc)
        {
            ReportProxy.Send("hiisee " + path + " " + desc, param);
        }
    }
}
