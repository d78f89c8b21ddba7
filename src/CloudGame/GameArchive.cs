/*
 * Describes one saved game archive as a JCE struct holding archive id, creation time, size, key
 * and game id, serialized under tags 0 to 4 in declaration order. GetArchiveListRsp carries a list
 * of these.
 */
using System.Text;
using Wup.Jce;

namespace CloudGame {
    public sealed class GameArchive : JceStruct {
        private long _lArchiveId = 0;

        public long lArchiveId {
            get { return _lArchiveId; }
            set { _lArchiveId = value; }
        }

        private long _lCreationTime = 0;

        public long lCreationTime {
            get { return _lCreationTime; }
            set { _lCreationTime = value; }
        }

        /// <summary>
        /// Size is a 32-bit int, so values above int.MaxValue cannot be held.
        /// </summary>
        private int _iArchiveSize = 0;

        public int iArchiveSize {
            get { return _iArchiveSize; }
            set { _iArchiveSize = value; }
        }

        private string _sArchiveKey = "";

        public string sArchiveKey {
            get { return _sArchiveKey; }
            set { _sArchiveKey = value; }
        }

        private string _sGameId = "";

        public string sGameId {
            get { return _sGameId; }
            set { _sGameId = value; }
        }

        /// <summary>
        /// These tags must match ReadFrom and the peer's schema; renumbering or reordering them
        /// changes the wire format.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(lArchiveId, 0);
            _os.Write(lCreationTime, 1);
            _os.Write(iArchiveSize, 2);
            _os.Write(sArchiveKey, 3);
            _os.Write(sGameId, 4);
        }

        /// <summary>
        /// Fields are read as not required, each passing its current value as the fallback: 0 for
        /// the numbers and empty for the strings unless set earlier.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            lArchiveId = _is.Read(lArchiveId, 0, false);
            lCreationTime = _is.Read(lCreationTime, 1, false);
            iArchiveSize = _is.Read(iArchiveSize, 2, false);
            sArchiveKey = _is.Read(sArchiveKey, 3, false);
            sGameId = _is.Read(sGameId, 4, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(lArchiveId, "lArchiveId");
            _ds.Display(lCreationTime, "lCreationTime");
            _ds.Display(iArchiveSize, "iArchiveSize");
            _ds.Display(sArchiveKey, "sArchiveKey");
            _ds.Display(sGameId, "sGameId");
        }
    }
}
