/*
 * Privilege reply with one 64-bit lAvailableTime at tag 0.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameUserGamePrivilegeRsp : JceStruct {
        /// <summary>
        /// Has the same name and long type as lAvailableTime in CloudGameTimeLimitNotice, but that
        /// struct places it at tag 1 instead of 0.
        /// </summary>
        private long _lAvailableTime = 0;

        public long lAvailableTime {
            get { return _lAvailableTime; }
            set { _lAvailableTime = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(lAvailableTime, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            lAvailableTime = _is.Read(lAvailableTime, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lAvailableTime, "lAvailableTime");
        }
    }
}
