/*
 * Base payload with an int result, extended by both feedback classes.
 */
namespace CP.MainFrame.Module.Public.Model
{
    class FeedBackResult
    {
        public int result { get; set; }
    }
}
