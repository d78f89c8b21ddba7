/*
 * Empty internal class; with no members, only its type carries meaning.
 */
namespace CP.MainFrame.Module.Public.Model
{
    class ShowMainWindow
    {
    }
}
