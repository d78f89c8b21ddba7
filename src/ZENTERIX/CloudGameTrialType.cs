/*
 * Trial-play kinds; only None, value 0, exists.
 */
namespace ZENTERIX
{
    // 试玩类型
    public enum CloudGameTrialType
    {
        None = 0,                                 // 非试玩
    }
}
