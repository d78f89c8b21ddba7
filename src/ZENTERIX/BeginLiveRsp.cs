/*
 * Holds a room id (int), a live id (long) and a stream name (string), serialized under JCE tags 0,
 * 1 and 2 in declaration order.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class BeginLiveRsp : JceStruct {
        private int _iRoomId = 0;

        public int iRoomId {
            get { return _iRoomId; }
            set { _iRoomId = value; }
        }

        private long _lLiveId = 0;

        public long lLiveId {
            get { return _lLiveId; }
            set { _lLiveId = value; }
        }

        /// <summary>
        /// The stream name starts empty rather than null, so an unset value serializes as an empty
        /// string.
        /// </summary>
        private string _sStreamName = "";

        public string sStreamName {
            get { return _sStreamName; }
            set { _sStreamName = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iRoomId, 0);
            _os.Write(lLiveId, 1);
            _os.Write(sStreamName, 2);
        }

        /// <summary>
        /// Read order and tags mirror WriteTo; each field is optional and falls back to its current
        /// value.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            iRoomId = _is.Read(iRoomId, 0, false);
            lLiveId = _is.Read(lLiveId, 1, false);
            sStreamName = _is.Read(sStreamName, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iRoomId, "iRoomId");
            _ds.Display(lLiveId, "lLiveId");
            _ds.Display(sStreamName, "sStreamName");
        }
    }
}
