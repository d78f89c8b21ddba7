/*
 * Login struct carrying only a room id string at tag 0, empty by default.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class UserLogin : JceStruct {
        private string _sRoomId = "";

        public string sRoomId {
            get { return _sRoomId; }
            set { _sRoomId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sRoomId, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The false flag lets a stream without tag 0 decode, leaving sRoomId empty.
            sRoomId = _is.Read(sRoomId, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sRoomId, "sRoomId");
        }
    }
}
