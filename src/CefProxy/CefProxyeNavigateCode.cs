/*
 * Names a navigation step for CefProxy, with Unknow at 0 as the default.
 */
namespace CefProxy
{
    public enum CefProxyeNavigateCode
    {
        Unknow = 0,
        GoBack = 1,
        GoForward = 2,
    }
}
