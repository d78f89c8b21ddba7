/*
 * A Jce struct that carries one unsigned int, fps, at tag 0.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class UpdateFPSPacket : JceStruct {
        private uint _fps = 0;

        public uint fps {
            get { return _fps; }
            set { _fps = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(fps, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The value is read through long and cast back. The unchecked cast keeps the low 32
            // bits, so 4294967296 would become 0.
            fps = (uint) _is.Read((long) fps, 0, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(fps, "fps");
        }
    }
}
