/// <summary>
/// 这是一个由工具自动生成的代码文件，使用当前目录下的TafServerRemote.tpl模板生成！
/// 请根据自己的需要修改这些代码！
/// 生成时间：2021-07-08 17:13:44
/// </summary>
//通知服务响应中含有以下命名空间
using System;
using System.Threading.Tasks;

using Wup.Jce;

using ZenterixFX.NetService.Net;

namespace CP.MainFrame.Remote
{
    /// <summary>
    /// 服务端服务名字
    /// </summary>
    internal class huyauserui
    {
        /// <summary>
        /// 获取用户头像昵称
        /// </summary>
        public static int getUserProfile(ZENTERIX.GetUserProfileReq req, out ZENTERIX.GetUserProfileRsp rsp)
        {
            // Blocks the calling thread until the reply arrives; this synchronous form uses a
            // fresh request object because it takes no tafReq.
            var res = Server<ZENTERIX.GetUserProfileReq, ZENTERIX.GetUserProfileRsp>.Req("huyauserui", "getUserProfile", req);
            // retCode stays 0 when the transport fails or the reply is missing, so compare rsp
            // with its default before using it.
            int result = res.retCode;
            rsp = res.rsp;
            return result;
        }
        public static async Task<FuncResult<ZENTERIX.GetUserProfileRsp>> getUserProfileAsync(ZENTERIX.GetUserProfileReq req)
        {
            // The same call wrapped in Task.Run, so an awaiting UI thread stays responsive while
            // Server.Req blocks.
            return
                await Task<FuncResult<ZENTERIX.GetUserProfileRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetUserProfileReq, ZENTERIX.GetUserProfileRsp>.Req("huyauserui", "getUserProfile", req);
                });
        }
    }
}
