/*
 * Carries a user id and a live description string under JCE tags 0 and 1, in the same order for
 * writing, reading and display.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ChangeLiveInfoReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// The description starts empty, while tId has no initializer and is null until set.
        /// </summary>
        private string _sLiveDesc = "";

        public string sLiveDesc {
            get { return _sLiveDesc; }
            set { _sLiveDesc = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sLiveDesc, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            sLiveDesc = _is.Read(sLiveDesc, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sLiveDesc, "sLiveDesc");
        }
    }
}
