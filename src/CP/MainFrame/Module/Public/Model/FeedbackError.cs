/*
 * Extends FeedBackResult with a description, an int serverTime and an int status.
 */
namespace CP.MainFrame.Module.Public.Model
{
    /// <summary>
    /// 返回结果
    /// </summary>
    class FeedbackError : FeedBackResult
    {
        public string description { get; set; }
        public int serverTime { get; set; }
        public int status { get; set; }
    }
}
