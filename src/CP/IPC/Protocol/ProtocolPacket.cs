/*
 * A Jce struct that pairs an int command at tag 0 with a raw byte payload at tag 1.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class ProtocolPacket : JceStruct {
        private int _cmd = 0;

        public int cmd {
            get { return _cmd; }
            set { _cmd = value; }
        }

        /// <summary>
        /// It has no initializer, so the payload is null until it is assigned or read, unlike cmd,
        /// which starts at 0.
        /// </summary>
        public byte[] streamPacket { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(cmd, 0);
            _os.Write(streamPacket, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            cmd = _is.Read(cmd, 0, false);
            streamPacket = (byte[]) _is.Read(streamPacket, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(cmd, "cmd");
            _ds.Display(streamPacket, "streamPacket");
        }
    }
}
