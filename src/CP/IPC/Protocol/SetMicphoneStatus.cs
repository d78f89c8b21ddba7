/*
 * A Jce struct that carries one flag, bIsOpen, at tag 0, starting false.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class SetMicphoneStatus : JceStruct {
        private bool _bIsOpen = false;

        public bool bIsOpen {
            get { return _bIsOpen; }
            set { _bIsOpen = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(bIsOpen, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Tag 0 must match WriteTo and the peer's definition of the same bool field.
            bIsOpen = _is.Read(bIsOpen, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(bIsOpen, "bIsOpen");
        }
    }
}
