/*
 * Shows a web page for presenter verification: when the window loads, the browser control wb opens
 * a URL that LoginImpl has given a login token, with the test or production address chosen by the
 * test_env config flag.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Web;
using CP.MsgMgr.Login;
using CP.MsgMgr;
using CP.MainFrame;

namespace CP.MainFrame.Module.Play
{
    /// <summary>
    /// PresenterVerifyWnd.xaml 的交互逻辑
    /// </summary>
    public partial class PresenterVerifyWnd : Window,IComponentConnector
    {
        public PresenterVerifyWnd()
        {
            InitializeComponent();
            this.Loaded += (sender, args) =>
            {
                // The flag is read on each Loaded event, so its value at that moment decides which
                // address is used.
                if (MsgServer.AppConfig.test_env)
                {
                    wb.LoadURL(LoginImpl.Instance.GetWebTokenUri("http://verify-test.example/p/auth/auth_peo.html?appId=APP_ID"));
                }
                else
                {
                    wb.LoadURL(LoginImpl.Instance.GetWebTokenUri("https://verify.example/p/auth/auth_peo.html?appId=APP_ID"));
                }
            };

        }
    }
}
