/*
 * Holds one pad input as four int fields, btn, press, v1 and v2, under Jce tags 0 to 3;
 * GamePadEvent carries a list of these.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GamePadInput : JceStruct {
        public int btn { get; set; }

        private int _press = 0;

        public int press {
            get { return _press; }
            set { _press = value; }
        }

        private int _v1 = 0;

        public int v1 {
            get { return _v1; }
            set { _v1 = value; }
        }

        private int _v2 = 0;

        public int v2 {
            get { return _v2; }
            set { _v2 = value; }
        }

        /// <summary>
        /// The tag numbers are the wire contract, because fields are matched by tag, so renumbering
        /// one breaks exchange with any peer that still uses the old numbers.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(btn, 0);
            _os.Write(press, 1);
            _os.Write(v1, 2);
            _os.Write(v2, 3);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Each read passes the current value and false, so a missing tag is not an error and
            // the field stays as it was, which is 0 on a fresh object.
            btn = _is.Read(btn, 0, false);
            press = _is.Read(press, 1, false);
            v1 = _is.Read(v1, 2, false);
            v2 = _is.Read(v2, 3, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(btn, "btn");
            _ds.Display(press, "press");
            _ds.Display(v1, "v1");
            _ds.Display(v2, "v2");
        }
    }
}
