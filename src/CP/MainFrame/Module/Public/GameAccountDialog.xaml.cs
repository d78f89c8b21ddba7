/*
 * Dialog for adding or editing the stored game account, bound to the shared SettingVM singleton.
 * Because that model outlives the dialog, closing resets its edit and error flags so the next
 * opening starts clean. In edit mode, the stored password is decrypted into the password box on
 * load. Saving passes the trimmed account and the password to the model, then closes.
 */
using System;
using System.Windows;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using ZenterixFX.UILibrary.Wnd;
using CP.MainFrame.Module.Public.Settings;
using CP.MainFrame.Module.Public.ViewModel;
using CP.MainFrame.Utility;

namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// GameAccountDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GameAccountDialog : SWWindow
    {
        public GameAccountDialog()
        {
            InitializeComponent();
            // 开启分层可使字体大小变化更流畅
            this.UseLayoutRounding = true;
            this.DataContext = SettingVM.Instance;
            Closing += (sender, args) =>
            {
                SettingVM.Instance.bShowError = false;
                SettingVM.Instance.bIsEdit = false;
                Owner?.Activate();
            };
            this.Loaded += OnLoaded;
        }
        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SettingVM.Instance.bIsEdit)
                {
                    // PasswordBox.Password cannot be data-bound, so it is filled in code; if
                    // decryption fails, AesDecrypt returns an empty string and the box stays
                    // empty.
                    Password.Password =
                    SettingVM.Instance.AesDecrypt(LocalGameControlSettings.Instance.Account.password);
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnSaveAccount(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty field switches on the bound error flag and keeps the dialog open.
                if (AccountText.Text.Length <= 0 || Password.Password.Length <= 0)
                {
                    SettingVM.Instance.bShowError = true;
                    return;
                }
                SettingVM.Instance.SaveGameAccount(AccountText.Text.Trim(), Password.Password);
                Close();
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception("save game account failed exception==>" + ex.Message);
            }
        }
    }
}
