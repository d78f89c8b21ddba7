/*
 * User struct holding a nickname, avatar URL and an id string at tags 0 to 2. All three fields
 * default to empty strings and are written in tag order. Display prints each field under its
 * property name.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class UserBase : JceStruct {
        private string _sNickName = "";

        public string sNickName {
            get { return _sNickName; }
            set { _sNickName = value; }
        }

        private string _sAvatarUrl = "";

        public string sAvatarUrl {
            get { return _sAvatarUrl; }
            set { _sAvatarUrl = value; }
        }

        /// <summary>
        /// This is a string id, distinct from the numeric lUid that UserId carries.
        /// </summary>
        private string _sZenterixId = "";

        public string sZenterixId {
            get { return _sZenterixId; }
            set { _sZenterixId = value; }
        }

        /// <summary>
        /// The tags 0, 1 and 2 must match those used in ReadFrom.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sNickName, 0);
            _os.Write(sAvatarUrl, 1);
            _os.Write(sZenterixId, 2);
        }

        /// <summary>
        /// Each string is optional on read; a missing tag keeps the empty default on a fresh
        /// instance.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            sNickName = _is.Read(sNickName, 0, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 1, false);
            sZenterixId = _is.Read(sZenterixId, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sNickName, "sNickName");
            _ds.Display(sAvatarUrl, "sAvatarUrl");
            _ds.Display(sZenterixId, "sZenterixId");
        }
    }
}
