/*
 * Heartbeat request sending a caller UserId at tag 0 and a queue session id string at tag 1. A
 * fresh instance sends an empty session id unless one is assigned.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class OnCloudGameQueueHeartBeatReq : JceStruct {
        public UserId tId { get; set; }

        private string _sQueueSessionId = "";

        public string sQueueSessionId {
            get { return _sQueueSessionId; }
            set { _sQueueSessionId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sQueueSessionId, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            // Both tags are optional on read, so a missing tag 1 leaves sQueueSessionId empty.
            sQueueSessionId = _is.Read(sQueueSessionId, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sQueueSessionId, "sQueueSessionId");
        }
    }
}
