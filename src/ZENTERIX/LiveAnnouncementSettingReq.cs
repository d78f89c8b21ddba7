/*
 * Request struct that sends a caller UserId at tag 0 and the new announcement text at tag 1. The
 * fetch response carries the same text at tag 0, so the two layouts are not interchangeable.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class LiveAnnouncementSettingReq : JceStruct {
        public UserId tId { get; set; }

        private string _sLiveAnnouncement = "";

        public string sLiveAnnouncement {
            get { return _sLiveAnnouncement; }
            set { _sLiveAnnouncement = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sLiveAnnouncement, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            // Tag 1 is read as optional; an absent tag leaves the text as the empty default.
            sLiveAnnouncement = _is.Read(sLiveAnnouncement, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sLiveAnnouncement, "sLiveAnnouncement");
        }
    }
}
