/*
 * Payload with one flag, HasResult, and no behavior.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public class JumpToSearchPage
    {
        public bool HasResult { get; set; }
    }
}
