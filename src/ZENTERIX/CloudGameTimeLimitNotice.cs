/*
 * Time-limit notice with an int status at tag 0 and two 64-bit values: lAvailableTime at tag 1 and
 * lTrialTime at tag 2.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameTimeLimitNotice : JceStruct {
        private int _iLimitStatus = 0;

        public int iLimitStatus {
            get { return _iLimitStatus; }
            set { _iLimitStatus = value; }
        }

        private long _lAvailableTime = 0;

        public long lAvailableTime {
            get { return _lAvailableTime; }
            set { _lAvailableTime = value; }
        }

        private long _lTrialTime = 0;

        public long lTrialTime {
            get { return _lTrialTime; }
            set { _lTrialTime = value; }
        }

        /// <summary>
        /// The tags here must match ReadFrom. For example, writing lTrialTime at 2 but reading it
        /// at 1 would swap the two times on the other side.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iLimitStatus, 0);
            _os.Write(lAvailableTime, 1);
            _os.Write(lTrialTime, 2);
        }

        /// <summary>
        /// Each absent tag keeps the current value, so a new object reads 0 for any missing status
        /// or time.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            iLimitStatus = _is.Read(iLimitStatus, 0, false);
            lAvailableTime = _is.Read(lAvailableTime, 1, false);
            lTrialTime = _is.Read(lTrialTime, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iLimitStatus, "iLimitStatus");
            _ds.Display(lAvailableTime, "lAvailableTime");
            _ds.Display(lTrialTime, "lTrialTime");
        }
    }
}
