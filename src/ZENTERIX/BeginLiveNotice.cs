/*
 * A notice carrying one live id, a 64-bit long at JCE tag 0 defaulting to 0, which WriteTo,
 * ReadFrom and Display handle alone.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class BeginLiveNotice : JceStruct {
        private long _lLiveId = 0;

        public long lLiveId {
            get { return _lLiveId; }
            set { _lLiveId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(lLiveId, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read as optional, with the current id as the fallback.
            lLiveId = _is.Read(lLiveId, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lLiveId, "lLiveId");
        }
    }
}
