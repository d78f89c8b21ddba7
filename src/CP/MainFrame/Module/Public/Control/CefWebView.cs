/*
 * Control that only shows a fixed, centered notice. LoadURL does not navigate inside it; it sends
 * a create-browser packet carrying the UTF-8 bytes of the URL through the shared web manager, so
 * each call asks for another browser.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CP.MainFrame.Module.Public.Model;

namespace CP.MainFrame.Module.Public.Control
{
    // 网页交给浏览器进程(cef\ZenterixCefProxy.exe)打开, 这里只显示一行提示
    public class CefWebView : UserControl
    {
        public CefWebView()
        {
            Content = new TextBlock
            {
                Text = "页面已在浏览器中打开",
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        public void LoadURL(string url)
        {
            CefWebViewManager.Instance.SendProxyPacket(CefWebViewManager.WebMgrProtocolID.eWebMgrProtocolID_CreateBrowser,
                Encoding.UTF8.GetBytes(url));
        }
    }
}
