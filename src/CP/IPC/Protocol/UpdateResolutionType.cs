/*
 * A Jce struct that pairs an int type at tag 0 with a double ratio at tag 1, both starting at 0.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class UpdateResolutionType : JceStruct {
        private int _type = 0;

        public int type {
            get { return _type; }
            set { _type = value; }
        }

        private double _ratio = 0;

        public double ratio {
            get { return _ratio; }
            set { _ratio = value; }
        }

        /// <summary>
        /// The int and the double use different Write overloads, so a peer must declare the same
        /// types at these tags.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(type, 0);
            _os.Write(ratio, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            type = _is.Read(type, 0, false);
            ratio = _is.Read(ratio, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(type, "type");
            _ds.Display(ratio, "ratio");
        }
    }
}
