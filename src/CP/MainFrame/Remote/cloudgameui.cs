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
    internal class cloudgameui
    {
        /// <summary>
        /// 退出云游戏排队
        /// </summary>
        public static int exitCloudGameQueue(ZENTERIX.ExitCloudGameQueueReq req, out ZENTERIX.ExitCloudGameQueueRsp rsp)
        {
            // Blocks the calling thread until the reply arrives or the transport gives up; this
            // synchronous form builds a fresh request object because it takes no tafReq.
            var res = Server<ZENTERIX.ExitCloudGameQueueReq, ZENTERIX.ExitCloudGameQueueRsp>.Req("cloudgameui", "exitCloudGameQueue", req);
            // A return of 0 alone does not mean success: the failure paths in Server.Req leave
            // retCode at 0 while iSuccess is -2 or the transport's nonzero status, and this form
            // drops iSuccess.
            int result = res.retCode;
            // rsp is default unless the reply carried a packet that decoded, so test it before
            // reading fields.
            rsp = res.rsp;
            return result;
        }
        /// <summary>
        /// Async twin of the call above: Task.Run moves the blocking Server.Req off the caller's
        /// thread, and the whole FuncResult is returned so iSuccess stays visible.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.ExitCloudGameQueueRsp>> exitCloudGameQueueAsync(ZENTERIX.ExitCloudGameQueueReq req)
        {
            return
                await Task<FuncResult<ZENTERIX.ExitCloudGameQueueRsp>>.Run(() =>
                {
                    // Errors caught inside the reply handler come back as iSuccess -2 rather than
                    // as a faulted task.
                    return Server<ZENTERIX.ExitCloudGameQueueReq, ZENTERIX.ExitCloudGameQueueRsp>.Req("cloudgameui", "exitCloudGameQueue", req);
                });
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        public static int startCloudGame(ZENTERIX.StartCloudGameReq req, out ZENTERIX.StartCloudGameRsp rsp)
        {
            // Same servant and same out-parameter pattern as exitCloudGameQueue, so its retCode
            // caveat applies here too.
            var res = Server<ZENTERIX.StartCloudGameReq, ZENTERIX.StartCloudGameRsp>.Req("cloudgameui", "startCloudGame", req);
            int result = res.retCode;
            rsp = res.rsp;
            return result;
        }
        /// <summary>
        /// Await this from UI code instead of calling startCloudGame, which would hold the calling
        /// thread for the whole round trip.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.StartCloudGameRsp>> startCloudGameAsync(ZENTERIX.StartCloudGameReq req)
        {
            return
                await Task<FuncResult<ZENTERIX.StartCloudGameRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.StartCloudGameReq, ZENTERIX.StartCloudGameRsp>.Req("cloudgameui", "startCloudGame", req);
                });
        }

        /// <summary>
        /// 结束游戏
        /// </summary>
        public static int stopCloudGame(ZENTERIX.StopCloudGameReq req, out ZENTERIX.StopCloudGameRsp rsp)
        {
            // Synchronous stop request; like the other synchronous forms it cannot take a
            // caller-supplied tafReq.
            var res = Server<ZENTERIX.StopCloudGameReq, ZENTERIX.StopCloudGameRsp>.Req("cloudgameui", "stopCloudGame", req);
            int result = res.retCode;
            rsp = res.rsp;
            return result;
        }
        /// <summary>
        /// Returns the full FuncResult, so check iSuccess before relying on retCode or rsp.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.StopCloudGameRsp>> stopCloudGameAsync(ZENTERIX.StopCloudGameReq req)
        {
            return
                await Task<FuncResult<ZENTERIX.StopCloudGameRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.StopCloudGameReq, ZENTERIX.StopCloudGameRsp>.Req("cloudgameui", "stopCloudGame", req);
                });
        }

        /// <summary>
        /// Entering the queue has only an async form, and it takes no tafReq, so each call builds a
        /// new request object.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.EnterCloudGameQueueRsp>> enterCloudGameQueueAsync(ZENTERIX.EnterCloudGameQueueReq req)
        {
            return
                await Task<FuncResult<ZENTERIX.EnterCloudGameQueueRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.EnterCloudGameQueueReq, ZENTERIX.EnterCloudGameQueueRsp>.Req("cloudgameui", "enterCloudGameQueue", req);
                });
        }

        /// <summary>
        /// 获取banner条
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameBannerRsp>> getCloudGameBannerAsync(ZENTERIX.GetCloudGameBannerReq req, TafReq tafReq = null)
        {
            // The awaited value is ready once Server.Req's blocking wait on its completion source
            // ends.
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameBannerRsp>>.Run(() =>
                {
                    // tafReq is passed through unchanged; Server.Req packs this request into it
                    // and attaches a reply handler before sending.
                    return Server<ZENTERIX.GetCloudGameBannerReq, ZENTERIX.GetCloudGameBannerRsp>.Req("cloudgameui", "getCloudGameBanner", req, tafReq);
                });
        }

        /// <summary>
        /// 获取游戏信息
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameBaseInfoRsp>> getCloudGameInfoAsync(ZENTERIX.GetCloudGameBaseInfoReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameBaseInfoRsp>>.Run(() =>
                {
                    // The remote function is getCloudGameInfo although the request and reply types
                    // are the base-info ones; the string, not the type names, picks the function.
                    return Server<ZENTERIX.GetCloudGameBaseInfoReq, ZENTERIX.GetCloudGameBaseInfoRsp>.Req("cloudgameui", "getCloudGameInfo", req, tafReq);
                });
        }

        /// <summary>
        /// 获取用户游玩记录
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.UserCloudGameHistoryRsp>> getUserCloudGameHistoryAsync(ZENTERIX.UserCloudGameHistoryReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.UserCloudGameHistoryRsp>>.Run(() =>
                {
                    // Only the wire function name and the two Jce types differ between these
                    // wrappers; error handling and threading all come from Server.Req.
                    return Server<ZENTERIX.UserCloudGameHistoryReq, ZENTERIX.UserCloudGameHistoryRsp>.Req("cloudgameui", "getUserCloudGameHistory", req, tafReq);
                });
        }

        /// <summary>
        /// 传入成功后正常请求响应的时间 每次传入毫秒间隔给服务端
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.CloudGameHeartBeatRsp>> cloudGameHeartBeatAsync(ZENTERIX.CloudGameHeartBeatReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.CloudGameHeartBeatRsp>>.Run(() =>
                {
                    // Each heartbeat is one round trip on its own thread-pool thread; nothing here
                    // schedules repeats, so the caller sets the interval.
                    return Server<ZENTERIX.CloudGameHeartBeatReq, ZENTERIX.CloudGameHeartBeatRsp>.Req("cloudgameui", "cloudGameHeartBeat", req, tafReq);
                });
        }

        /// <summary>
        /// 传入成功后正常请求响应的时间 每次传入毫秒间隔给服务端
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.OnCloudGameQueueHeartBeatRsp>> onCloudGameQueueHeartBeatAsync(ZENTERIX.OnCloudGameQueueHeartBeatReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.OnCloudGameQueueHeartBeatRsp>>.Run(() =>
                {
                    // The queue heartbeat goes to its own remote function, separate from the
                    // in-game heartbeat above.
                    return Server<ZENTERIX.OnCloudGameQueueHeartBeatReq, ZENTERIX.OnCloudGameQueueHeartBeatRsp>.Req("cloudgameui", "onCloudGameQueueHeartBeat", req, tafReq);
                });
        }

        /// <summary>
        /// 云游设置
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameConfigInfoRsp>> getCloudGameConfigInfoAsync(ZENTERIX.GetCloudGameConfigInfoReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameConfigInfoRsp>>.Run(() =>
                {
                    // Config info is fetched fresh on every call; this class caches no result.
                    return Server<ZENTERIX.GetCloudGameConfigInfoReq, ZENTERIX.GetCloudGameConfigInfoRsp>.Req("cloudgameui", "getCloudGameConfigInfo", req, tafReq);
                });
        }

        /// <summary>
        /// 获取云游戏映射信息
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameMappingInfoRsp>> getCloudGameMappingInfoAsync(ZENTERIX.GetCloudGameMappingInfoReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameMappingInfoRsp>>.Run(() =>
                {
                    // A missing or undecodable reply yields a default rsp with iSuccess 0, so test
                    // rsp before reading mapping data.
                    return Server<ZENTERIX.GetCloudGameMappingInfoReq, ZENTERIX.GetCloudGameMappingInfoRsp>.Req("cloudgameui", "getCloudGameMappingInfo", req, tafReq);
                });
        }
        /// <summary>
        /// Queue position lookup; like its neighbours it hands the blocking call to Task.Run and
        /// returns whatever Server.Req built.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetUserCloudGameQueueInfoRsp>> getUserCloudGameQueueInfoAsync(ZENTERIX.GetUserCloudGameQueueInfoReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetUserCloudGameQueueInfoRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetUserCloudGameQueueInfoReq, ZENTERIX.GetUserCloudGameQueueInfoRsp>.Req("cloudgameui", "getUserCloudGameQueueInfo", req, tafReq);
                });
        }

        /// <summary>
        /// 获取用户正在运行游戏信息
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetUserRunningGameRsp>> getUserRunningGameAsync(ZENTERIX.GetUserRunningGameReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetUserRunningGameRsp>>.Run(() =>
                {
                    // An exception thrown while handling the reply is logged and turned into
                    // iSuccess -2 instead of faulting this task.
                    return Server<ZENTERIX.GetUserRunningGameReq, ZENTERIX.GetUserRunningGameRsp>.Req("cloudgameui", "getUserRunningGame", req, tafReq);
                });
        }

        /// <summary>
        /// 获取用户试玩状态信息
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameTrialDetailRsp>> getCloudGameTrialAsync(ZENTERIX.GetCloudGameTrialDetailReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameTrialDetailRsp>>.Run(() =>
                {
                    // The method name drops Info, but the remote function requested is
                    // getCloudGameTrialInfo.
                    return Server<ZENTERIX.GetCloudGameTrialDetailReq, ZENTERIX.GetCloudGameTrialDetailRsp>.Req("cloudgameui", "getCloudGameTrialInfo", req, tafReq);
                });
        }

        /// <summary>
        /// 获取游戏详细页信息
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameDetailPageRsp>> getCloudGameDetailPage(ZENTERIX.GetCloudGameDetailPageReq req, TafReq tafReq = null)
        {
            // Although it lacks the Async suffix, this method is asynchronous and must be awaited.
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameDetailPageRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetCloudGameDetailPageReq, ZENTERIX.GetCloudGameDetailPageRsp>.Req("cloudgameui", "getCloudGameDetailPage", req, tafReq);
                });
        }

        /// <summary>
        /// 获取游戏存档
        /// </summary>
        public static async Task<FuncResult<CloudGame.GetArchiveListRsp>> getArchiveList(CloudGame.GetArchiveListReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<CloudGame.GetArchiveListRsp>>.Run(() =>
                {
                    // Archive calls use types from the CloudGame namespace instead of ZENTERIX,
                    // but go through the same servant and the same Server.Req path.
                    return Server<CloudGame.GetArchiveListReq, CloudGame.GetArchiveListRsp>.Req("cloudgameui", "getArchiveList", req, tafReq);
                });
        }

        /// <summary>
        /// 删除指定存档
        /// </summary>
        public static async Task<FuncResult<CloudGame.DelArchiveByIdRsp>> delArchiveById(CloudGame.DelArchiveByIdReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<CloudGame.DelArchiveByIdRsp>>.Run(() =>
                {
                    // The deletion outcome is reported only through the returned FuncResult; this
                    // wrapper neither retries nor logs beyond what Server.Req does.
                    return Server<CloudGame.DelArchiveByIdReq, CloudGame.DelArchiveByIdRsp>.Req("cloudgameui", "delArchiveById", req, tafReq);
                });
        }


        /// <summary>
        /// Looks up one game's base info; the request goes to getCloudGameBaseInfoById, with the
        /// optional tafReq passed through.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameBaseInfoByIdRsp>> getCloudGameBaseInfoById(ZENTERIX.GetCloudGameBaseInfoByIdReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameBaseInfoByIdRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetCloudGameBaseInfoByIdReq, ZENTERIX.GetCloudGameBaseInfoByIdRsp>.Req("cloudgameui", "getCloudGameBaseInfoById", req, tafReq);
                });
        }


        /// <summary>
        /// Search results arrive in rsp only after a successful decode; iSuccess -2 means no reply
        /// came back or handling threw.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.SearchCloudGameRsp>> searchCloudGameInfo(ZENTERIX.SearchCloudGameReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.SearchCloudGameRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.SearchCloudGameReq, ZENTERIX.SearchCloudGameRsp>.Req("cloudgameui", "searchCloudGameInfo", req, tafReq);
                });
        }
        /// <summary>
        /// Fetches the hot search list with the same Task.Run over Server.Req pattern as the search
        /// call above.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetHotSearchCloudGameRsp>> getHotSearchCloudGame(ZENTERIX.GetHotSearchCloudGameReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetHotSearchCloudGameRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetHotSearchCloudGameReq, ZENTERIX.GetHotSearchCloudGameRsp>.Req("cloudgameui", "getHotSearchCloudGame", req, tafReq);
                });
        }

        /// <summary>
        /// Method and remote function names differ here: the server is asked for
        /// getCloudGameUserGamePrivilege.
        /// </summary>
        public static async Task<FuncResult<ZENTERIX.GetCloudGameUserGamePrivilegeRsp>> getUserGamePrivilege(ZENTERIX.GetCloudGameUserGamePrivilegeReq req, TafReq tafReq = null)
        {
            return
                await Task<FuncResult<ZENTERIX.GetCloudGameUserGamePrivilegeRsp>>.Run(() =>
                {
                    return Server<ZENTERIX.GetCloudGameUserGamePrivilegeReq, ZENTERIX.GetCloudGameUserGamePrivilegeRsp>.Req("cloudgameui", "getCloudGameUserGamePrivilege", req, tafReq);
                });
        }
    }
}
