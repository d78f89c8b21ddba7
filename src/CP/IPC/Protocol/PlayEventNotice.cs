/*
 * A Jce struct that carries one int, PlayEvent, at tag 0, starting at 0.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class PlayEventNotice : JceStruct {
        private int _PlayEvent = 0;

        public int PlayEvent {
            get { return _PlayEvent; }
            set { _PlayEvent = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(PlayEvent, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Tag 0 must match WriteTo and the peer, and the struct itself gives the number no
            // meaning.
            PlayEvent = _is.Read(PlayEvent, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(PlayEvent, "PlayEvent");
        }
    }
}
