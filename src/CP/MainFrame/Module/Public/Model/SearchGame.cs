/*
 * Payload holding one search key string, sKey, with no behavior.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public class SearchGame
    {
        public string sKey { get; set; }
    }
}
