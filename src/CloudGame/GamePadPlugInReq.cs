/*
 * Wraps one int, sn, under Jce tag 0, with write, read and display methods for that field alone.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadPlugInReq : JceStruct {
        private int _sn = 0;

        public int sn {
            get { return _sn; }
            set { _sn = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sn, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // If tag 0 is missing, sn keeps its current value, which is 0 on a fresh object.
            sn = _is.Read(sn, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sn, "sn");
        }
    }
}
