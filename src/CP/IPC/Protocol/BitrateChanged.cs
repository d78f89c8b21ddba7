/*
 * A Jce struct that carries one int, iBitrate, at tag 0, starting at 0.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class BitrateChanged : JceStruct {
        private int _iBitrate = 0;

        public int iBitrate {
            get { return _iBitrate; }
            set { _iBitrate = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iBitrate, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // ReadFrom and WriteTo use the same tag 0, and a peer must use that tag for the same
            // int field.
            iBitrate = _is.Read(iBitrate, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iBitrate, "iBitrate");
        }
    }
}
