/*
 * Response struct with one integer, iVerified, at tag 0. WriteTo and ReadFrom share that tag, and
 * Display prints it under its own name.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetPresenterVeriInfoRsp : JceStruct {
        private int _iVerified = 0;

        public int iVerified {
            get { return _iVerified; }
            set { _iVerified = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iVerified, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Not required: a stream without tag 0 leaves iVerified at its current value, 0 on a
            // fresh instance.
            iVerified = _is.Read(iVerified, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iVerified, "iVerified");
        }
    }
}
