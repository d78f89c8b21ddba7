/*
 * Wraps one int, id, under Jce tag 0, with write, read and display methods for that field alone.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadVibrationReq : JceStruct {
        private int _id = 0;

        public int id {
            get { return _id; }
            set { _id = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(id, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // If tag 0 is missing, id keeps its current value, which is 0 on a fresh object.
            id = _is.Read(id, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(id, "id");
        }
    }
}
