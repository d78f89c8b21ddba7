/*
 * Payload object holding a single string key, sKey, with no behavior.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public class ClickHistoryItem
    {
        public string sKey { get; set; }
    }
}
