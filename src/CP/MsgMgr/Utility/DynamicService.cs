/*
 * Fetches server-pushed dynamic config: builds a request keyed by config name with the caller's
 * version, sends it asynchronously through MsgServer, and bridges the response callback into a
 * Task that yields the returned config map, or null when the response is missing or reports
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wup;
using ZENTERIX;
using ZenterixFX.NetService.Net;

namespace CP.MsgMgr.Utility
{
    /// <summary>
    /// 后台下发的动态配置
    /// </summary>
    public static class DynamicService
    {
        /// <summary>
        /// 拉取配置, items为(配置名, 版本); 超时或失败返回null
        /// </summary>
        public static Task<Dictionary<string, string>> FetchDynamicConfigAsync(List<Tuple<string, string>> items, int timeoutMs)
        {
            var tcs = new TaskCompletionSource<Dictionary<string, string>>();
            var req = new GetDynamicConfigReq { tId = CenterInfo.Instance.UserId(), mpItems = new Dictionary<string, string>() };
            foreach (var it in items)
            {
                // Duplicate names keep the last version given.
                req.mpItems[it.Item1] = it.Item2;
            }
            var tafReq = new TafReq
            {
                eReqMode = ReqMode.Async,
                lTimeoutTime = timeoutMs,
                reqPack = WupHelper.MakeupPacket(req, "configui", "getDynamicConfig"),
            };
            // TrySetResult keeps a second callback from throwing, and the task completes only
            // through this handler.
            tafReq.OnCallRsp = netRsp =>
            {
                if (netRsp == null || netRsp.iSuccess != 0 || netRsp.retCode != 0)
                {
                    tcs.TrySetResult(null);
                    return;
                }
                tcs.TrySetResult(WupHelper.PacketToResp<GetDynamicConfigRsp>(netRsp.retPack)?.mpConfig);
            };
            MsgServer.Instance.Req(tafReq);
            return tcs.Task;
        }
    }
}
