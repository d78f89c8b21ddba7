/*
 * Error codes numbered from 1 by implicit increment: INGAME is 1, INQUEUE 2, NONE 3, NOPRIVILEGE
 * 4, OTHERERR 5, AREA_NORES 6, COLDSTART 7 and TOUSER_TIMEOUT 8.
 */
namespace ZENTERIX
{
    // 进入排队失败的原因
    public enum TafCloudGameErrorCode
    {
        CLOUDGAME_ERR_INGAME = 1,                 // 已在游戏中
        /// <summary>
        /// Inserting a member above another shifts every later value by one.
        /// </summary>
        CLOUDGAME_ERR_INQUEUE,                    // 已在排队中
        CLOUDGAME_ERR_NONE,                       // 游戏不存在
        CLOUDGAME_ERR_NOPRIVILEGE,                // 没有权限
        CLOUDGAME_ERR_OTHERERR,                   // 其他错误
        CLOUDGAME_ERR_AREA_NORES,                 // 地区无资源
        CLOUDGAME_ERR_COLDSTART,                  // 冷启动中
        CLOUDGAME_ERR_TOUSER_TIMEOUT              // 游戏时长用尽
    }
}
