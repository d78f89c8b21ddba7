/*
 * In-game event ids; the only member, eGEI_BuyGame, is 1.
 */
namespace ZENTERIX
{
    // 游戏内事件
    public enum GameEventId
    {
        eGEI_BuyGame = 1,                         // 购买游戏
    }
}
