/*
 * Extends FeedBackResult with a QR code URL, an id, a string isRequireLog, a long log time range,
 * a size limit and status; here serverTime is long.
 */
namespace CP.MainFrame.Module.Public.Model
{
    class FeedbackResponse : FeedBackResult
    {
        public string fbQRcodeUrl { get; set; }
        public string isRequireLog { get; set; }
        public string fbId { get; set; }
        public string description { get; set; }
        public long logBeginTime { get; set; }
        public long logEndTime { get; set; }
        public long serverTime { get; set; }
        public int maxFileSize { get; set; }
        public int status { get; set; }
    }
}
