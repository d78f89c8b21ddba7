/*
 * Response struct returning the announcement text at tag 0. The text defaults to an empty string,
 * which is also what a decode yields when the tag is absent on a fresh instance.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class LiveAnnouncementFetchRsp : JceStruct {
        private string _sLiveAnnouncement = "";

        public string sLiveAnnouncement {
            get { return _sLiveAnnouncement; }
            set { _sLiveAnnouncement = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sLiveAnnouncement, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read is not required, so the current value is kept when tag 0 is absent.
            sLiveAnnouncement = _is.Read(sLiveAnnouncement, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sLiveAnnouncement, "sLiveAnnouncement");
        }
    }
}
