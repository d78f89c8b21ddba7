/// <summary>
/// 这是一个由工具自动生成的代码文件，使用当前目录下的TafServerRemote.tpl模板生成！
/// 请根据自己的需要修改这些代码！
/// 生成时间：2021-08-22 17:53:08
/// </summary>

using Wup.Jce;
using ZenterixFX.NetService.Net;
using ZenterixFX.Log;

using System;
using System.Threading.Tasks;

namespace CP.MainFrame.Remote
{
    /// <summary>
    /// 请求响应结果
    /// </summary>
    internal class FuncResult<T>
    {
        /// <summary>
        /// Outcome of one remote call: iSuccess is the transport status, with 0 for success and -2
        /// set by Server.Req when no reply arrived or handling threw; retCode comes from the reply,
        /// and rsp is the decoded body or default.
        /// </summary>
        internal int retCode { get; set; }
        public int iSuccess { get; set; }
        internal T rsp { get; set; }
        /// <summary>
        /// Stays normal unless a reply was received and its mode copied in.
        /// </summary>
        public ReqMode eReqMode { get; set; } = ReqMode.normal;
    }
    internal class Server<Q, P>
    {
        /// <summary>
        /// Sends one request and blocks the calling thread until the reply callback completes the
        /// completion source, which is why the service wrappers run it under Task.Run.
        /// </summary>
        public static FuncResult<P> Req(string servantName, string funcName, Q req, TafReq tafReq = null)
        {
            TaskCompletionSource<FuncResult<P>> tcs = new TaskCompletionSource<FuncResult<P>>();

            if (tafReq == null)
                tafReq = new TafReq();
            // The request is packed before the handler is attached and before sending, so a
            // caller-supplied tafReq has any earlier packet replaced.
            tafReq.reqPack = Wup.WupHelper.MakeupPacket(req, servantName, funcName);
            tafReq.OnCallRsp += (netRsp) => 
            {
                try
                {
                    // Starts as a failure result; each early return below hands back whatever
                    // fields were filled in so far.
                    FuncResult<P> funcRsp = new FuncResult<P>() { retCode = 0, rsp = default, iSuccess = -2 };
                    if (netRsp == null)
                    {
                        Logging.Impl.Error(servantName + "::" + funcName + " Failed!");
                        tcs.SetResult(funcRsp);
                        return;
                    }
                    funcRsp.iSuccess = netRsp.iSuccess;
                    funcRsp.retCode = netRsp.retCode;
                    funcRsp.eReqMode = netRsp.eReqMode;
                    if(netRsp.iSuccess != 0)
                    {
                        Logging.Impl.Error($"{servantName}::{funcName} Failed! iSuccess=>{netRsp.iSuccess}");
                        tcs.SetResult(funcRsp);
                        return;
                    }
                    // A success status with no packet, or with a packet that does not decode,
                    // still returns iSuccess 0 with a default rsp.
                    Wup.UniPacket packRsp = netRsp.retPack;
                    if (packRsp == null)
                    {
                        tcs.SetResult(funcRsp);
                        return;
                    }

                    var rsp = Wup.WupHelper.PacketToResp<P>(packRsp); //解析应答包
                    if (rsp == null)
                    {
                        tcs.SetResult(funcRsp);
                        return;
                    }
                    funcRsp.rsp = rsp;

                    tcs.SetResult(funcRsp);
                }
                catch(Exception e)
                {
                    Logging.Impl.Exception(e.Message);
                    FuncResult<P> funcRsp = new FuncResult<P>() { retCode = 0, rsp = default, iSuccess = -2 };
                    tcs.SetResult(funcRsp);
                }
            };
            // Sending comes after the handler is attached, so a fast reply is not missed.
            CP.MsgMgr.MsgServer.Instance.Req(tafReq);
            return tcs.Task.GetAwaiter().GetResult();
        }
    }
}
