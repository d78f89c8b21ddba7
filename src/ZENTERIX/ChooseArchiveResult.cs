/*
 * Lists archive sync outcomes, with success as zero and the failures following as 1, 2 and 3.
 */
namespace ZENTERIX
{
    // 存档同步
    public enum ChooseArchiveResult
    {
        CHOOSE_ARCHIVE_SUCCESS = 0,               // 成功
        CHOOSE_ARCHIVE_NOT_EXIST,                 // 不存在
        CHOOSE_ARCHIVE_TIMEOUT,                   // 超时
        CHOOSE_ARCHIVE_UNKNOWN_ERROR              // 未知错误
    }
}
