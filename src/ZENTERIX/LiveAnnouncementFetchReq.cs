/*
 * Request struct with a caller UserId at tag 0 and a uid at tag 1. The property is spelled lUId
 * here, but only the tag number reaches the wire.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class LiveAnnouncementFetchReq : JceStruct {
        public UserId tId { get; set; }

        private long _lUId = 0;

        public long lUId {
            get { return _lUId; }
            set { _lUId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(lUId, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The false flag means a missing tag 1 leaves lUId at 0 on a fresh instance.
            tId = (UserId) _is.Read(tId, 0, false);
            lUId = _is.Read(lUId, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(lUId, "lUId");
        }
    }
}
