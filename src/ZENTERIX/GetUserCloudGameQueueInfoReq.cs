/*
 * Request struct carrying a caller UserId at tag 0 and a uid at tag 1. Its layout matches
 * GetUserProfileReq tag for tag, but only the class chosen by the caller decides how the bytes are
 * read.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetUserCloudGameQueueInfoReq : JceStruct {
        public UserId tId { get; set; }

        private long _lUid = 0;

        public long lUid {
            get { return _lUid; }
            set { _lUid = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(lUid, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Each field is read as optional, so a missing tag keeps the field's current value
            // rather than failing the decode.
            tId = (UserId) _is.Read(tId, 0, false);
            lUid = _is.Read(lUid, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(lUid, "lUid");
        }
    }
}
