/*
 * Carries a user id at JCE tag 0 and an int bitrate at tag 1, using the same tags in WriteTo and
 * ReadFrom.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ChangeStreamSettingReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// Bitrate defaults to 0 and is sent as is; no range is checked here.
        /// </summary>
        private int _iBitRate = 0;

        public int iBitRate {
            get { return _iBitRate; }
            set { _iBitRate = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(iBitRate, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            iBitRate = _is.Read(iBitRate, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(iBitRate, "iBitRate");
        }
    }
}
