/*
 * Describes one queue update as seven tagged fields: status, rank, remaining time, user id, game
 * id, queue session id and sZenteRixUA, at tags 0 to 6. WriteTo, ReadFrom and Display list them in
 * that same order. Every field starts at 0 or an empty string, and those defaults stay in place
 * for any tag the incoming data lacks.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameQueuePushInfo : JceStruct {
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

        /// <summary>
        /// lRemainTime and lUid are 64-bit longs, while iStatus and iRank are ints.
        /// </summary>
        private long _lRemainTime = 0;

        public long lRemainTime {
            get { return _lRemainTime; }
            set { _lRemainTime = value; }
        }

        private long _lUid = 0;

        public long lUid {
            get { return _lUid; }
            set { _lUid = value; }
        }

        private string _sGameId = "";

        public string sGameId {
            get { return _sGameId; }
            set { _sGameId = value; }
        }

        private string _sQueueSessionId = "";

        public string sQueueSessionId {
            get { return _sQueueSessionId; }
            set { _sQueueSessionId = value; }
        }

        private string _sZenteRixUA = "";

        public string sZenteRixUA {
            get { return _sZenteRixUA; }
            set { _sZenteRixUA = value; }
        }

        /// <summary>
        /// A new field needs the next free tag, 7, in WriteTo, ReadFrom and Display alike.
        /// Renumbering tags 0 to 6 would make data from peers on the old layout land in the wrong
        /// fields.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iStatus, 0);
            _os.Write(iRank, 1);
            _os.Write(lRemainTime, 2);
            _os.Write(lUid, 3);
            _os.Write(sGameId, 4);
            _os.Write(sQueueSessionId, 5);
            _os.Write(sZenteRixUA, 6);
        }

        /// <summary>
        /// Each Read uses the field's current value as the fallback for an absent tag, so reading
        /// into a reused object keeps its old values for any tags not sent.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            iStatus = _is.Read(iStatus, 0, false);
            iRank = _is.Read(iRank, 1, false);
            lRemainTime = _is.Read(lRemainTime, 2, false);
            lUid = _is.Read(lUid, 3, false);
            sGameId = _is.Read(sGameId, 4, false);
            sQueueSessionId = _is.Read(sQueueSessionId, 5, false);
            sZenteRixUA = _is.Read(sZenteRixUA, 6, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iStatus, "iStatus");
            _ds.Display(iRank, "iRank");
            _ds.Display(lRemainTime, "lRemainTime");
            _ds.Display(lUid, "lUid");
            _ds.Display(sGameId, "sGameId");
            _ds.Display(sQueueSessionId, "sQueueSessionId");
            _ds.Display(sZenteRixUA, "sZenteRixUA");
        }
    }
}
