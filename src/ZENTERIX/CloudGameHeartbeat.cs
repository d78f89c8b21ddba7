/*
 * Carries two long values, lId and lTs, under Jce tags 0 and 1, with matching write, read and
 * display methods.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameHeartbeat : JceStruct {
        private long _lId = 0;

        public long lId {
            get { return _lId; }
            set { _lId = value; }
        }

        private long _lTs = 0;

        public long lTs {
            get { return _lTs; }
            set { _lTs = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            // Both values are longs, so a peer must decode tags 0 and 1 as 64-bit values.
            _os.Write(lId, 0);
            _os.Write(lTs, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The reads are optional, so a missing tag keeps the field's current value, which is 0
            // on a fresh object.
            lId = _is.Read(lId, 0, false);
            lTs = _is.Read(lTs, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lId, "lId");
            _ds.Display(lTs, "lTs");
        }
    }
}
