/*
 * Reply to a queue join with five tagged fields: iRetCode, iStatus, iRank, sQueueSessionId and
 * sMessage, at tags 0 to 4. WriteTo, ReadFrom and Display all list them in that order.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class EnterCloudGameQueueRsp : JceStruct {
        private int _iRetCode = 0;

        public int iRetCode {
            get { return _iRetCode; }
            set { _iRetCode = value; }
        }

        /// <summary>
        /// iStatus and iRank sit at tags 1 and 2 here. In CloudGameQueuePushInfo, fields with the
        /// same names sit at tags 0 and 1, so the two layouts are not interchangeable.
        /// </summary>
        private int _iStatus = 0;

        public int iStatus {
            get { return _iStatus; }
            set { _iStatus = value; }
        }

        private int _iRank = 0;

        public int iRank {
            get { return _iRank; }
            set { _iRank = value; }
        }

        private string _sQueueSessionId = "";

        public string sQueueSessionId {
            get { return _sQueueSessionId; }
            set { _sQueueSessionId = value; }
        }

        private string _sMessage = "";

        public string sMessage {
            get { return _sMessage; }
            set { _sMessage = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iRetCode, 0);
            _os.Write(iStatus, 1);
            _os.Write(iRank, 2);
            _os.Write(sQueueSessionId, 3);
            _os.Write(sMessage, 4);
        }

        /// <summary>
        /// Every tag is optional. For example, a reply carrying only tag 0 leaves iStatus and iRank
        /// at 0 and both strings empty on a new object.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            iRetCode = _is.Read(iRetCode, 0, false);
            iStatus = _is.Read(iStatus, 1, false);
            iRank = _is.Read(iRank, 2, false);
            sQueueSessionId = _is.Read(sQueueSessionId, 3, false);
            sMessage = _is.Read(sMessage, 4, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iRetCode, "iRetCode");
            _ds.Display(iStatus, "iStatus");
            _ds.Display(iRank, "iRank");
            _ds.Display(sQueueSessionId, "sQueueSessionId");
            _ds.Display(sMessage, "sMessage");
        }
    }
}
