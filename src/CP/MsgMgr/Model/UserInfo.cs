/*
 * Observable holder for the user's nickname, avatar, ID, uid and login flag, so bound UI updates
 * when LoginImpl changes them.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CP.MsgMgr.Model
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    public class UserInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _sNick = "";
        public string sNick { get => _sNick; set => _set(ref _sNick, value); }

        private string _sAvatar = "";
        public string sAvatar { get => _sAvatar; set => _set(ref _sAvatar, value); }

        private string _sZenterixId = "";
        public string sZenterixId { get => _sZenterixId; set => _set(ref _sZenterixId, value); }

        private long _lCurUid;
        public long lCurUid { get => _lCurUid; set => _set(ref _lCurUid, value); }

        private bool _bLogined;
        public bool bLogined { get => _bLogined; set => _set(ref _bLogined, value); }

        /// <summary>
        /// Stores the value and always raises PropertyChanged, even when the value is unchanged;
        /// CallerMemberName supplies the calling property's name.
        /// </summary>
        private void _set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
