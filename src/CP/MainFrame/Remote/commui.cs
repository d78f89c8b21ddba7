/// <summary>
/// 这是一个由工具自动生成的代码文件，使用当前目录下的TafServerRemote.tpl模板生成！
/// 请根据自己的需要修改这些代码！
/// 生成时间：2021-08-22 17:53:08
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
    internal class commui
    {
        /// <summary>
        /// 获取开播历史总结
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetLiveSummaryRsp>> getLiveSummaryAsync(ZENTERIX.GetLiveSummaryReq req, TafReq tafReq = null)
        {
            // Runs the blocking Server.Req on a thread-pool thread so the awaiting caller is not
            // held up. rsp stays default unless the call succeeded and the reply decoded. When
            // tafReq is null, Server.Req creates one.
            return
                await Task<FuncResult<ZENTERIX.GetLiveSummaryRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetLiveSummaryReq, ZENTERIX.GetLiveSummaryRsp>.Req("commui", "getLiveSummary", req, tafReq);
                });
        }
    }
}
