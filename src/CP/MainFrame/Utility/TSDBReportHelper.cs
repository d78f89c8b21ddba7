/*
 * Each method sends one time-series record through ReportProxy; the first argument names the
 * metric, and an anonymous object carries the values, each field named after its parameter.
 */
using ZenterixFX.Report;

namespace CP.MainFrame.Utility
{
    /// <summary>
    /// 游戏启动流程与网络质量的时序数据上报
    /// </summary>
    internal static class TSDBReportHelper
    {
        public static void GameLifeSpanStatusReport(string gameId, string sessionId, string serverIp, int recovery, int point, int code,
            string roomId = "", string gameIp = "", string msg = "")
        {
            ReportProxy.Send("tsdb game_lifespan", new { gameId, sessionId, serverIp, recovery, point, code, roomId, gameIp, msg });
        }

        public static void GameLaunchTimeReport(string gameId, string roomId, string name, long cost, int step)
        {
            ReportProxy.Send("tsdb game_launch_time", new { gameId, roomId, name, cost, step });
        }

        public static void GameFlowResultReport(int result, string gameId)
        {
            ReportProxy.Send("tsdb game_flow_result", new { result, gameId });
        }

        public static void NetDelayReport(string key, long delay, int appId, string roomId, string gameId)
        {
            ReportProxy.Send("tsdb net_delay", new { key, delay, appId, roomId, gameId });
        }

        /// <summary>
        /// Reports both delay legs and the total as separate values, tagged with the provinces of
        /// user, proxy and cloud, so none of them has to be derived later.
        /// </summary>
        public static void NetDelayReport2(long clientProxyDelay, long proxyCloudDelay, long totalDelay,
            string userProvince, string proxyProvince, string cloudProvince, int appId, string roomId, string gameId)
        {
            ReportProxy.Send("tsdb net_delay2", new
            {
                clientProxyDelay, proxyCloudDelay, totalDelay, userProvince, proxyProvince, cloudProvince, appId, roomId, gameId
            });
        }
    }
}
