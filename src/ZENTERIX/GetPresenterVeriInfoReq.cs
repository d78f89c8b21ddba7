/*
 * Request struct that pairs a caller UserId at tag 0 with a presenter uid at tag 1. WriteTo,
 * ReadFrom and Display all walk the same two fields, so any new field must be added to all three
 * under one fresh tag.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetPresenterVeriInfoReq : JceStruct {
        public UserId tId { get; set; }

        private long _lPresenterUid = 0;

        public long lPresenterUid {
            get { return _lPresenterUid; }
            set { _lPresenterUid = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(lPresenterUid, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read returns the nested struct as a general value, hence the cast back to UserId;
            // the false flag keeps the current tId when tag 0 is missing.
            tId = (UserId) _is.Read(tId, 0, false);
            lPresenterUid = _is.Read(lPresenterUid, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(lPresenterUid, "lPresenterUid");
        }
    }
}
