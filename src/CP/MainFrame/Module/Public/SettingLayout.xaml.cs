/*
 * Settings panel bound to the shared SettingVM that opens the game-account dialog for adding or
 * editing. On load, it initializes the view model and remembers its hosting window, which the
 * close button then closes. Editing raises the model's edit flag before the dialog is built,
 * adding requires a logged-in user, and deleting asks for confirmation first.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using CP.MainFrame.Module.Public.ViewModel;
using CP.MainFrame.Utility;
using CP.MsgMgr.Login;

namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// SettingLayout.xaml 的交互逻辑
    /// </summary>
    public partial class SettingLayout : UserControl
    {
        private Window _dlg;
        private readonly SettingVM _vm;
        public SettingLayout()
        {
            InitializeComponent();
            this.DataContext = _vm = SettingVM.Instance;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _vm?.Initialize();
            // Until Loaded has run, _dlg is null and the close button does nothing.
            _dlg = Window.GetWindow(this);

        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
             _dlg?.Close();
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                var destinationUri = e.Uri.ToString();
                // Shell execution hands the link to the system's default handler; any failure is
                // ignored.
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = destinationUri });
            }
            catch (Exception)
            {
                //ignore error
            }
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must be set before the dialog is created, because its Loaded handler and the
                // EditAccount and EditPassword getters read it; the dialog clears it again when it
                // closes.
                SettingVM.Instance.bIsEdit = true;
                Window wnd = new GameAccountDialog();
                wnd.Owner = Window.GetWindow(this);
                wnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            AlertPopupHelper
                .Warning
                .Content("是否删除自动登录账号?")
                .OnOk(() => { SettingVM.Instance.DeleteAccount(); }).Show();
        }

        private void OnAddClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!LoginImpl.Instance.IsLogined())
                {
                    AlertPopupHelper
                        .Raw
                        .Title("错误")
                        .Content("请先登录")
                        .Ok("确定").OnOk(() => { }).Show();
                    return;
                }
                Window wnd = new GameAccountDialog();
                wnd.Owner = Window.GetWindow(this);
                wnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        }
    }
}
