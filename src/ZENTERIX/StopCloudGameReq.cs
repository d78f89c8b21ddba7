/*
 * Stop request carrying the caller UserId at tag 0 and the room id at tag 1. The room id would
 * typically come from the sRoomId of StartCloudGameRsp.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class StopCloudGameReq : JceStruct {
        public UserId tId { get; set; }

        private string _sRoomId = "";

        public string sRoomId {
            get { return _sRoomId; }
            set { _sRoomId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            // Tag 1 must match the read in ReadFrom.
            _os.Write(sRoomId, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            sRoomId = _is.Read(sRoomId, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sRoomId, "sRoomId");
        }
    }
}
