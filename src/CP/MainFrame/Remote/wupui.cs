/// <summary>
/// 这是一个由工具自动生成的代码文件，使用当前目录下的TafServerRemote.tpl模板生成！
/// 请根据自己的需要修改这些代码！
/// 生成时间：2021-08-18 15:33:15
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
    internal class wupui
    {
        /// <summary>
        /// 签约云游戏
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.CGSignRsp>> doSign(ZENTERIX.CGSignCommReq req)
        {
            // Sent to the remote function doCGSign, not doSign. The call runs through Server.Req
            // on a thread-pool thread with a fresh request object, because this method takes no
            // tafReq.
            return
                await Task<FuncResult<ZENTERIX.CGSignRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.CGSignCommReq, ZENTERIX.CGSignRsp>.Req("wupui", "doCGSign", req);
                });
        }
    }
}
