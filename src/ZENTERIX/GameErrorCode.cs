/*
 * In-game event results; the only member, eGEC_Start_OK, is 0.
 */
namespace ZENTERIX
{
    // 游戏内事件结果
    public enum GameErrorCode
    {
        eGEC_Start_OK = 0,                        // 成功
    }
}
