// Stand-in for the sign-in service's login window: one account field and a button.
using System.Windows;
using System.Windows.Controls;

namespace CP.MsgMgr.Login
{
    /// <summary>
    /// Modal account prompt; Account reads the text box directly, so the value is untrimmed and may
    /// be blank if the window was closed another way.
    /// </summary>
    internal class LoginWindow : Window
    {
        private readonly TextBox _account = new TextBox { Margin = new Thickness(0, 6, 0, 12) };

        public string Account => _account.Text;

        public LoginWindow()
        {
            Title = "登录";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = "登录", IsDefault = true, Width = 80, HorizontalAlignment = HorizontalAlignment.Right };
            // The button is the default one, so Enter also triggers it; a blank account keeps the
            // window open, and only this path sets DialogResult to true, which ShowLoginWnd needs
            // before it logs in.
            ok.Click += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(Account))
                {
                    DialogResult = true;
                }
            };
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = "账号" });
            panel.Children.Add(_account);
            panel.Children.Add(ok);
            Content = panel;
            Loaded += (s, e) => _account.Focus();
        }
    }
}
