/*
 * Holds a pair of ints, ev at tag 0 and code at tag 1, with a Display dump under those names.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGamingEvent : JceStruct {
        private int _ev = 0;

        public int ev {
            get { return _ev; }
            set { _ev = value; }
        }

        private int _code = 0;

        public int code {
            get { return _code; }
            set { _code = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(ev, 0);
            _os.Write(code, 1);
        }

        /// <summary>
        /// Reads follow WriteTo's tag order. A missing tag leaves ev or code at its current value,
        /// which is 0 on a new object.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            ev = _is.Read(ev, 0, false);
            code = _is.Read(code, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(ev, "ev");
            _ds.Display(code, "code");
        }
    }
}
