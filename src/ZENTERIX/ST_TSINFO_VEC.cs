/*
 * Wraps a list of ST_TSINFO entries at tag 0. Each entry is encoded through its own two-tag
 * layout.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ST_TSINFO_VEC : JceStruct {
        public List<ST_TSINFO> infos { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(infos, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The list starts as null and is cast back from the general value Read returns.
            infos = (List<ST_TSINFO>) _is.Read(infos, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(infos, "infos");
        }
    }
}
