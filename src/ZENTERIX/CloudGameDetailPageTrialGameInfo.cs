/*
 * Holds an int remaining-time value at JCE tag 0 and a string at tag 1, both read as not required
 * with their current values as the fallback.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameDetailPageTrialGameInfo : JceStruct {
        /// <summary>
        /// Remaining time defaults to 0; no unit or range is enforced in this struct.
        /// </summary>
        private int _iRemainTime = 0;

        public int iRemainTime {
            get { return _iRemainTime; }
            set { _iRemainTime = value; }
        }

        /// <summary>
        /// The action string starts empty rather than null.
        /// </summary>
        private string _sTrialGuideAction = "";

        public string sTrialGuideAction {
            get { return _sTrialGuideAction; }
            set { _sTrialGuideAction = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(iRemainTime, 0);
            _os.Write(sTrialGuideAction, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            iRemainTime = _is.Read(iRemainTime, 0, false);
            sTrialGuideAction = _is.Read(sTrialGuideAction, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(iRemainTime, "iRemainTime");
            _ds.Display(sTrialGuideAction, "sTrialGuideAction");
        }
    }
}
