/*
 * Envelope struct with an integer protocol id at tag 0 and a raw payload as a byte list at tag 1.
 * The payload is carried as an opaque list; nothing here decodes it.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ProtocolPacket : JceStruct {
        private int _protocolId = 0;

        public int protocolId {
            get { return _protocolId; }
            set { _protocolId = value; }
        }

        /// <summary>
        /// Null until assigned or read. ReadFrom casts the decoded value back to List&lt;byte&gt;.
        /// </summary>
        public List<byte> packetBytes { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(protocolId, 0);
            _os.Write(packetBytes, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            protocolId = _is.Read(protocolId, 0, false);
            // The protocol id is read before the payload; both tags are optional, so an absent id
            // stays 0.
            packetBytes = (List<byte>) _is.Read(packetBytes, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(protocolId, "protocolId");
            _ds.Display(packetBytes, "packetBytes");
        }
    }
}
