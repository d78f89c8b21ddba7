/*
 * Frames a payload as a Jce struct of four fields under tags 0 to 3: a string sToken, a string
 * sCommand, a byte list packetBytes and a string sRequestId. WriteTo, ReadFrom and Display work on
 * the backing fields directly rather than through the properties, which gives the same result
 * because the accessors only get and set. The three strings start empty, and packetBytes starts
 * null.
 */
using Wup.Jce;
using System.Collections.Generic;
using System.Text;

namespace ZENTERIX
{
    public sealed class CloudGamePacket : JceStruct
    {
        private string _sToken = "";

        public string sToken
        {
            get
            {
                return _sToken;
            }
            set
            {
                _sToken = value;
            }
        }

        private string _sCommand = "";

        public string sCommand
        {
            get
            {
                return _sCommand;
            }
            set
            {
                _sCommand = value;
            }
        }

        /// <summary>
        /// packetBytes is the only auto-property and the only field without an initializer, so it
        /// is null on a fresh object.
        /// </summary>
        public List<byte> packetBytes { get; set; }

        private string _sRequestId = "";

        public string sRequestId
        {
            get
            {
                return _sRequestId;
            }
            set
            {
                _sRequestId = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // Writes in tag order 0 to 3, with the payload bytes between the command and the
            // request id.
            _os.Write(_sToken, 0);
            _os.Write(_sCommand, 1);
            _os.Write(packetBytes, 2);
            _os.Write(_sRequestId, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each read is optional, so an absent string tag keeps the current value: an empty
            // string on a fresh packet, or the previous value on a reused one.
            _sToken = _is.Read(_sToken, 0, false);
            _sCommand = _is.Read(_sCommand, 1, false);
            // The result of Read is cast back to List<byte> before it is stored.
            packetBytes = (List<byte>)_is.Read(packetBytes, 2, false);
            _sRequestId = _is.Read(_sRequestId, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
            // The labels use the property names, not the underscored field names.
            jceDisplayer.Display(_sToken, "sToken");
            jceDisplayer.Display(_sCommand, "sCommand");
            jceDisplayer.Display(packetBytes, "packetBytes");
            jceDisplayer.Display(_sRequestId, "sRequestId");
        }
    }

}
