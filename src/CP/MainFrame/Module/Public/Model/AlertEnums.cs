/*
 * Defines how an alert was closed, with Unknown at 0 as the default, and the two alert kinds.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public enum AlertResult
    {
        Unknown = 0,
        Ok = 1,
        Cancel = 2,
        Close = 3,
    }

    public enum AlertType
    {
        Information = 0,
        Warning = 1,
    }
}
