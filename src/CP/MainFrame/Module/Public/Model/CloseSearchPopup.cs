/*
 * Empty class; with no members, only its type can carry meaning.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public class CloseSearchPopup
    {
    }
}
