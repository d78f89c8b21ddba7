/*
 * Fetches a game's base info for the current user; the result is null when either status field is
 * non-zero or the inner response is missing, while exceptions from the remote call reach the
 * awaiting caller.
 */
using System.Threading.Tasks;
using CP.MainFrame.Remote;
using CP.MsgMgr;
using ZENTERIX;

namespace CP.MainFrame.Utility
{
    internal static class CloudGameBaseInfoHelper
    {
        /// <summary>
        /// 按游戏ID获取游戏基础信息, 失败返回null
        /// </summary>
        public static async Task<CloudGameBaseInfo> getCloudGameBaseInfo(string gameId)
        {
            var rsp = await cloudgameui.getCloudGameBaseInfoById(new GetCloudGameBaseInfoByIdReq
            {
                tId = CenterInfo.Instance.UserId(),
                sGameId = gameId,
            });
            return rsp.iSuccess == 0 && rsp.retCode == 0 ? rsp.rsp?.tGameInfo : null;
        }
    }
}
