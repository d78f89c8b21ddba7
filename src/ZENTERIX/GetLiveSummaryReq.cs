/*
 * Summary request: a UserId at tag 0 and a 64-bit live id at tag 1.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetLiveSummaryReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// Has the same long type as lLiveId in EndLiveNotice, but here it is at tag 1 rather than
        /// tag 0.
        /// </summary>
        private long _lLiveId = 0;

        public long lLiveId {
            get { return _lLiveId; }
            set { _lLiveId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(lLiveId, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            lLiveId = _is.Read(lLiveId, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(lLiveId, "lLiveId");
        }
    }
}
