/*
 * Struct pairing a uid at tag 0 with a nickname at tag 1, used as the nested sender inside
 * MessageNotice. Its tags are counted inside the nested struct, so they do not clash with
 * MessageNotice's own tags.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class MessageSenderInfo : JceStruct {
        private long _lUid = 0;

        public long lUid {
            get { return _lUid; }
            set { _lUid = value; }
        }

        private string _sNickName = "";

        public string sNickName {
            get { return _sNickName; }
            set { _sNickName = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            // The same tags 0 and 1 must be used in ReadFrom for the uid and nickname to
            // round-trip.
            _os.Write(lUid, 0);
            _os.Write(sNickName, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            lUid = _is.Read(lUid, 0, false);
            sNickName = _is.Read(sNickName, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lUid, "lUid");
            _ds.Display(sNickName, "sNickName");
        }
    }
}
