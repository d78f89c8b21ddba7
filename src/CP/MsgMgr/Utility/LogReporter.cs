/*
 * On a thread-pool task, logs the description and then uploads all logs under a label joining the
 * current uid and local-time ticks with an underscore.
 */
using System.Threading.Tasks;
using ZenterixFX.Log;

namespace CP.MsgMgr.Utility
{
    /// <summary>
    /// 日志上报
    /// </summary>
    public static class LogReporter
    {
        public static Task Report(string desc)
        {
            return Task.Run(() =>
            {
                Logging.Impl.Info("log report: " + desc);
                Logging.Impl.UploadAllLog(CenterInfo.Instance.UserInfo.lCurUid + "_" + System.DateTime.Now.Ticks);
            });
        }
    }
}
