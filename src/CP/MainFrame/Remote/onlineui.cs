/// <summary>
/// 这是一个由工具自动生成的代码文件，使用当前目录下的TafServerRemote.tpl模板生成！
/// 请根据自己的需要修改这些代码！
/// 生成时间：2021-07-08 17:13:44
/// </summary>
//通知服务响应中含有以下命名空间
using Wup.Jce;
using ZenterixFX.NetService.Net;
using System;
using System.Threading.Tasks;

namespace CP.MainFrame.Remote
{
    /// <summary>
    /// 服务端服务名字
    /// </summary>
    internal class onlineui
    {
        /// <summary>
        /// 主播心跳接口
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.PresentHeartBeatReq>> presenterHeartBeatNotifyAsync(ZENTERIX.PresentHeartBeatReq req, TafReq tafReq = null)
        {
            // Wraps the blocking Server.Req for servant onlineui in Task.Run. The awaited
            // FuncResult carries iSuccess -2 when no reply arrived or handling threw; otherwise it
            // holds the transport's iSuccess, retCode and request mode.
            return
                await Task<FuncResult<ZENTERIX.PresentHeartBeatReq>>.Run(() =>
                {
                    return Server<ZENTERIX.PresentHeartBeatReq, ZENTERIX.PresentHeartBeatReq>.Req("onlineui", "presenterHeartBeatNotify", req, tafReq);
                });
        }
    }
}
