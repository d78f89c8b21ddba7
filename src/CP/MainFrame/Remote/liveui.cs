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
    internal class liveui
    {


        /// <summary>
        /// Each method here has one shape: the matching Server.Req call for servant liveui runs
        /// inside Task.Run, so the awaiting caller is not blocked while Server.Req waits for the
        /// reply.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.ChangeLiveInfoRsp>> changeLiveInfoAsync(ZENTERIX.ChangeLiveInfoReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.ChangeLiveInfoRsp>>.Run(() =>
                {
                    // tafReq lets the caller supply its own request object; when it is null,
                    // Server.Req creates a new one before packing the request into it.
                    return Server<ZENTERIX.ChangeLiveInfoReq, ZENTERIX.ChangeLiveInfoRsp>.Req("liveui", "changeLiveInfo", req, tafReq);
                });
        }

        /// <summary>
        /// 设置开播通告并立即上报
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.LiveAnnouncementSettingRsp>> setPresenterLiveAnnouncementAsync(ZENTERIX.LiveAnnouncementSettingReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.LiveAnnouncementSettingRsp>>.Run(() =>
                {
                    // The function name string, not the C# method name, selects the remote
                    // function, so renaming the method leaves the call unchanged.
                    return Server<ZENTERIX.LiveAnnouncementSettingReq, ZENTERIX.LiveAnnouncementSettingRsp>.Req("liveui", "setPresenterLiveAnnouncement", req, tafReq);
                });
        }

        /// <summary>
        /// 拉取开播通告
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.LiveAnnouncementFetchRsp>> getPresenterLiveAnnouncementAsync(ZENTERIX.LiveAnnouncementFetchReq req, TafReq tafReq = null)
        {
            // Fetching and setting announcements use separate remote functions, and nothing here
            // caches the fetched value.
            return
                await Task<FuncResult<ZENTERIX.LiveAnnouncementFetchRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.LiveAnnouncementFetchReq, ZENTERIX.LiveAnnouncementFetchRsp>.Req("liveui", "getPresenterLiveAnnouncement", req, tafReq);
                });
        }
        public static async Task<FuncResult<ZENTERIX.EndLiveReq>> endLiveAsync(ZENTERIX.EndLiveReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.EndLiveReq>>.Run(() =>
                {
                    return Server<ZENTERIX.EndLiveReq, ZENTERIX.EndLiveReq>.Req("liveui", "endLive", req, tafReq);
                });
        }
        /// <summary>
        /// iSuccess comes back 0 only when the transport reported success; -2 marks a missing reply
        /// or an exception during decoding.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.BeginLiveRsp>> beginLiveAsync(ZENTERIX.BeginLiveReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.BeginLiveRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.BeginLiveReq, ZENTERIX.BeginLiveRsp>.Req("liveui", "beginLive", req, tafReq);
                });
        }
        public static async Task<FuncResult<ZENTERIX.GetPresenterVeriInfoRsp>> getPresenterVeriInfoAsync(ZENTERIX.GetPresenterVeriInfoReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetPresenterVeriInfoRsp>>.Run(() =>
                {
                    // rsp stays default when the reply had no packet or could not be decoded, even
                    // with iSuccess 0, so check it before reading fields.
                    return Server<ZENTERIX.GetPresenterVeriInfoReq, ZENTERIX.GetPresenterVeriInfoRsp>.Req("liveui", "getPresenterVeriInfo", req, tafReq);
                });
        }
    }
}
