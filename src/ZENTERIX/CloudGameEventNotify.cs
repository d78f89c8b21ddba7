/*
 * Carries one pushed cloud-game event as three tagged fields: an int event number at tag 0, a
 * message at tag 1 and a room id at tag 2. WriteTo, ReadFrom and Display all walk the fields in
 * that same order, so a peer using this layout must use the same tag numbers.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameEventNotify : JceStruct {
        private int _iEvent = 0;

        public int iEvent {
            get { return _iEvent; }
            set { _iEvent = value; }
        }

        private string _sMessage = "";

        public string sMessage {
            get { return _sMessage; }
            set { _sMessage = value; }
        }

        private string _sRoomId = "";

        public string sRoomId {
            get { return _sRoomId; }
            set { _sRoomId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iEvent, 0);
            _os.Write(sMessage, 1);
            _os.Write(sRoomId, 2);
        }

        /// <summary>
        /// Each Read passes the field's current value as the fallback for an absent tag, so a new
        /// object keeps 0 and empty strings for any missing tag.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            iEvent = _is.Read(iEvent, 0, false);
            sMessage = _is.Read(sMessage, 1, false);
            sRoomId = _is.Read(sRoomId, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iEvent, "iEvent");
            _ds.Display(sMessage, "sMessage");
            _ds.Display(sRoomId, "sRoomId");
        }
    }
}
