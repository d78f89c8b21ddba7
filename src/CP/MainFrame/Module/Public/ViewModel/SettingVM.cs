/*
 * Singleton view model for the settings screen: it tracks the start-with-system flag, exposes the
 * stored game account, and saves or clears it through LocalGameControlSettings. Account and
 * password are stored AES-encrypted in Base64 with a key derived from the current uid, and the
 * getters show them only when the logged-in uid matches the saved one. Initialize reads the
 * startup state and hooks logout to clear the account.
 */
using System;
using System.Diagnostics;
using System.IO;
using CP.MainFrame.Module.Public.Settings;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using ZenterixFX.Kit;
using ZenterixFX.Log;
using ZenterixFX.Tool;
using ZenterixFX.UILibrary.Helper;
using Microsoft.Win32;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Login;

namespace CP.MainFrame.Module.Public.ViewModel
{
    class SettingVM : ViewModelBase
    {
        public bool bStartUp
        {
            get => _bStartUp;
            set
            {
                Set(ref _bStartUp, value);
            }
        }

        // 云游戏账户只能在当前登录账户的情况下才能显示和生效
        public string CurrentAccount =>
            LoginImpl.Instance.IsLogined() ? 
            (LoginImpl.Instance.m_lUid == LocalGameControlSettings.Instance.Account.userid ? AesDecrypt(LocalGameControlSettings.Instance.Account.acc): "")
            : "";
        // 当前是否在修改状态
        public bool bIsEdit { get; set; }
        // 云游戏账户
        public string EditAccount => LoginImpl.Instance.IsLogined() ? 
            (LoginImpl.Instance.m_lUid == LocalGameControlSettings.Instance.Account.userid && bIsEdit? AesDecrypt(LocalGameControlSettings.Instance.Account.acc) : "") : "";
        // 云游戏登录密码
        public string EditPassword => LoginImpl.Instance.IsLogined() ? 
            (LoginImpl.Instance.m_lUid == LocalGameControlSettings.Instance.Account.userid && bIsEdit ? AesDecrypt(LocalGameControlSettings.Instance.Account.password) : "") : "";

        // 账户不能为空，提示用户填写账户
        public bool bShowError
        {
            get => _bShowError;
            set
            {
                Set(ref _bShowError, value);
            }
        }

        protected SettingVM()
        {
        }
        public void Initialize()
        {
            try
            {
                bStartUp = false;
                // The flag is set to false first, so if the startup query throws, it stays false.
                bStartUp = Tool.Impl.IsStartUp("YOWA云游戏");
                // 登出时需要把账号信息清空
                LoginImpl.Instance.EventLogout += uid =>
                {
                    // Each logout replaces the stored account with a default one and saves it.
                    DeleteAccount();
                };
            }
            catch (Exception)
            {
            }
        }
        
        public DelegateCommand StartupCmd =>
            _startupCmd ?? (_startupCmd = new DelegateCommand(o =>
            {
                // The command parameter must be a bool; the startup registration then runs on a
                // pool thread, off the UI thread.
                var bStart = (bool) o;
                System.Threading.ThreadPool.QueueUserWorkItem(ob =>
                {
                    //设置你软件的启动与关闭状态
                    try
                    {
                        var appPath = AppDomain.CurrentDomain.BaseDirectory;
                        var mod = Process.GetCurrentProcess().MainModule;
                        // Nothing changes when the main module is unavailable or the executable is
                        // missing from the base directory; all errors are swallowed.
                        if (mod == null)
                            return;

                        var finalPath = Path.Combine(appPath, "HYCloudPlay.exe");
                        if (Directory.Exists(appPath) && File.Exists(finalPath))
                        {
                            Tool.Impl.SetStartUp(appPath, "HYCloudPlay.exe",
                                "YOWA云游戏", bStart, finalPath,"/auto","YOWA云游戏");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }, this);
            }));

        // 登出时需要把账号信息清空
        public void DeleteAccount()
        {
            try
            {
                // Replaces the stored account with a new default GameAccount, notifies
                // CurrentAccount, then saves.
                LocalGameControlSettings.Instance.Account = new GameAccount();
                RaisePropertyChanged("CurrentAccount");
                LocalGameControlSettings.Instance.Save();
            }
            catch (Exception)
            {
            }
            
        }
        // 保存账号信息到本地
        public void SaveGameAccount(string account, string pw)
        {
            // An empty account or password leaves the stored account unchanged.
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(pw))
            {
                return;
            }

            // The current uid is stored with the data; the account getters compare it later, so
            // another user's account shows as empty.
            LocalGameControlSettings.Instance.Account = new GameAccount()
            {
                userid = LoginImpl.Instance.m_lUid,
                acc = AesEncrypt(account),
                password = AesEncrypt(pw)
            };

            RaisePropertyChanged("CurrentAccount");
            LocalGameControlSettings.Instance.Save();

        }
        
        internal  string AesEncrypt(string v)
        {
            try
            {
                // The key is the UTF-8 text of an MD5 of a fixed prefix plus the current uid, so
                // text encrypted under one uid does not decrypt back to the original under
                // another.
                string key = Md5.GetStringMD5("{KEY-SALT-PLACEHOLDER}_-_" +
                                              CenterInfo.Instance.UserInfo.lCurUid.ToString());
                var keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                var toEncryptArray = System.Text.Encoding.UTF8.GetBytes(v);
                using (var rDel = new RijndaelManaged())
                {
                    rDel.IV = new byte[16];
                    rDel.Key = keyArray;
                    rDel.Mode = CipherMode.CBC;
                    // Zero padding fills the last 16-byte block with 0 bytes: a 5-byte account
                    // becomes one 16-byte block, which is 24 Base64 characters.
                    rDel.Padding = PaddingMode.Zeros;
                    ICryptoTransform cTransform = rDel.CreateEncryptor();
                    var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                    return Convert.ToBase64String(resultArray, 0, resultArray.Length);
                }

            }
            catch (Exception e)
            {
                Logging.Impl.Exception("encrypt failed exception==>"+e.Message);
                return "";
            }
        }

        internal string AesDecrypt(string v)
        {
            try
            {
                string key = Md5.GetStringMD5("{KEY-SALT-PLACEHOLDER}_-_" +
                                              CenterInfo.Instance.UserInfo.lCurUid.ToString());
                var keyArray = System.Text.Encoding.UTF8.GetBytes(key);
                // Text that is not valid Base64 throws here and ends in the catch, which returns
                // an empty string.
                var toDecryptArray = Convert.FromBase64String(v);
                using (var rDel = new RijndaelManaged())
                {
                    rDel.IV = new byte[16];
                    rDel.Key = keyArray;
                    rDel.Mode = CipherMode.CBC;
                    rDel.Padding = PaddingMode.Zeros;
                    ICryptoTransform cTransform = rDel.CreateDecryptor();
                    var resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                    // TrimEnd removes the zero padding: "abcde" decrypts to "abcde" plus eleven
                    // NUL characters and comes back as "abcde"; NULs that really ended the
                    // original are lost as well.
                    return Encoding.UTF8.GetString(resultArray).TrimEnd('\0');
                }
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("decrypt failed exception==>" + e.Message);
                return "";
            }
        }
        private bool _bStartUp;
        
        private bool _bShowError;

        private DelegateCommand _startupCmd;

        /// <summary>
        /// Instance reads LazyImpl.Value in its static initializer, so the single instance is built
        /// when the class is first used; the protected constructor leaves creation of others to
        /// subclasses only.
        /// </summary>
        private static readonly Lazy<SettingVM> LazyImpl =
            new Lazy<SettingVM>(() => new SettingVM());

        // ReSharper disable once InconsistentNaming
        
        public static SettingVM Instance = LazyImpl.Value;

    }
}
