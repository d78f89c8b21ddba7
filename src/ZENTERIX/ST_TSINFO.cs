/*
 * Struct holding two integers, id at tag 0 and ts at tag 1. ST_TSINFO_VEC carries a list of these
 * structs.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ST_TSINFO : JceStruct {
        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        private int _ts = 0;

        public int ts {
            get { return _ts; }
            set { _ts = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(id, 0);
            _os.Write(ts, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Each integer is optional on read; an absent tag keeps the current value, 0 on a
            // fresh instance.
            id = _is.Read(id, 0, false);
            ts = _is.Read(ts, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(id, "id");
            _ds.Display(ts, "ts");
        }
    }
}
