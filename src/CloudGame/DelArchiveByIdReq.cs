/*
 * A JCE request naming a user, a game id and the archive id to delete, written and read under tags
 * 0, 1 and 2 in that order.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class DelArchiveByIdReq : JceStruct {
        /// <summary>
        /// tId has no initializer, so it stays null until set or read, unlike the string and long
        /// fields, which start as empty and 0.
        /// </summary>
        public ZENTERIX.UserId tId { get; set; }

        private string _sGameId = "";

        public string sGameId {
            get { return _sGameId; }
            set { _sGameId = value; }
        }

        private long _lArchiveId = 0;

        public long lArchiveId {
            get { return _lArchiveId; }
            set { _lArchiveId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sGameId, 1);
            _os.Write(lArchiveId, 2);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Each read passes the current value with the required flag false, marking the field
            // optional.
            tId = (ZENTERIX.UserId) _is.Read(tId, 0, false);
            sGameId = _is.Read(sGameId, 1, false);
            lArchiveId = _is.Read(lArchiveId, 2, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sGameId, "sGameId");
            _ds.Display(lArchiveId, "lArchiveId");
        }
    }
}
