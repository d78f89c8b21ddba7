/*
 * Wraps one int, lednumber, as a Jce struct under tag 0, with matching write, read and display
 * methods.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadLedNumber : JceStruct {
        private int _lednumber = 0;

        public int lednumber {
            get { return _lednumber; }
            set { _lednumber = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(lednumber, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The read is optional, so if tag 0 is absent, lednumber keeps its current value.
            lednumber = _is.Read(lednumber, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lednumber, "lednumber");
        }
    }
}
