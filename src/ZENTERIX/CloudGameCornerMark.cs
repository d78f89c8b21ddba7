/*
 * Holds one description string at JCE tag 0, starting empty; CloudGameBaseInfo carries a list of
 * these at its tag 8.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameCornerMark : JceStruct {
        private string _sDesc = "";

        public string sDesc {
            get { return _sDesc; }
            set { _sDesc = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sDesc, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read as not required, with the current text as the fallback.
            sDesc = _is.Read(sDesc, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sDesc, "sDesc");
        }
    }
}
