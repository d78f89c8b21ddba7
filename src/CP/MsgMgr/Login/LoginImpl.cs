// Stand-in for the sign-in service: a small dialog asks for an account name and derives a stable uid from it.
using System;
using System.Windows;
using ZenterixFX.Kit;
using ZenterixFX.Log;

namespace CP.MsgMgr.Login
{
    /// <summary>
    /// Lazily created singleton for sign-in; the state itself lives in
    /// CenterInfo.Instance.UserInfo, which IsLogined reads.
    /// </summary>
    public class LoginImpl
    {
        private static readonly Lazy<LoginImpl> _lazy = new Lazy<LoginImpl>(() => new LoginImpl());

        public static LoginImpl Instance => _lazy.Value;

        public event Action<long> EventLoginSuccess;

        public event Action<long> EventLogout;

        public long m_lUid { get; private set; }

        private LoginImpl()
        {
        }

        public bool IsLogined()
        {
            return CenterInfo.Instance.UserInfo.bLogined;
        }

        public void ShowLoginWnd(Window owner)
        {
            var wnd = new LoginWindow();
            // An owner is set only if it is visible, so the dialog can still open while the main
            // window is hidden; a cancelled dialog leaves the state as it was.
            if (owner != null && owner.IsVisible)
            {
                wnd.Owner = owner;
            }
            if (wnd.ShowDialog() == true)
            {
                Login(wnd.Account);
            }
        }

        public void CheckAndShow(Window owner)
        {
            if (!IsLogined())
            {
                ShowLoginWnd(owner);
            }
        }

        /// <summary>
        /// 以账号名登录, uid由账号名得出
        /// </summary>
        public void Login(string account)
        {
            if (string.IsNullOrWhiteSpace(account))
            {
                return;
            }
            // Reads the first 12 hex characters of the MD5 of the trimmed account as base 16,
            // giving a 48-bit value from 0 to 2^48-1 that is the same for the same account.
            // Calling Login again replaces the user without a logout event.
            long uid = Convert.ToInt64(Md5.GetStringMD5(account.Trim()).Substring(0, 12), 16);
            m_lUid = uid;
            var info = CenterInfo.Instance.UserInfo;
            info.lCurUid = uid;
            info.sNick = account.Trim();
            info.bLogined = true;
            Logging.Impl.Info($"login success, uid={uid}");
            EventLoginSuccess?.Invoke(uid);
        }

        public void Logout()
        {
            // The uid is read before it is cleared so the log and EventLogout name the user who
            // left; when nobody is logged in this does nothing.
            long uid = m_lUid;
            if (!IsLogined())
            {
                return;
            }
            m_lUid = 0;
            var info = CenterInfo.Instance.UserInfo;
            info.bLogined = false;
            info.lCurUid = 0;
            info.sNick = "";
            info.sAvatar = "";
            info.sZenterixId = "";
            Logging.Impl.Info($"logout, uid={uid}");
            EventLogout?.Invoke(uid);
        }

        public string GetWebTokenUri(string url)
        {
            // Adds the uid as a ticket parameter and picks & when a query already exists, so
            // page?a=1 becomes page?a=1&ticket= followed by the uid.
            return url + (url.Contains("?") ? "&" : "?") + "ticket=" + m_lUid;
        }
    }
}
