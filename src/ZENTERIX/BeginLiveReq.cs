/*
 * Carries a request to begin a live broadcast for a user, with bitrate, source type and a game id
 * as ints. The fields go out under tags 0 to 3 in declaration order, and ReadFrom reads them back
 * under the same tags.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class BeginLiveReq : JceStruct {
        /// <summary>
        /// tId is null until set, while the three int fields default to 0.
        /// </summary>
        public UserId tId { get; set; }

        private int _iBitRate = 0;

        public int iBitRate {
            get { return _iBitRate; }
            set { _iBitRate = value; }
        }

        private int _iSourceType = 0;

        public int iSourceType {
            get { return _iSourceType; }
            set { _iSourceType = value; }
        }

        private int _iNewGameId = 0;

        public int iNewGameId {
            get { return _iNewGameId; }
            set { _iNewGameId = value; }
        }

        /// <summary>
        /// Changing a tag number here without the same change in ReadFrom and on the peer breaks
        /// decoding.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(iBitRate, 1);
            _os.Write(iSourceType, 2);
            _os.Write(iNewGameId, 3);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            iBitRate = _is.Read(iBitRate, 1, false);
            iSourceType = _is.Read(iSourceType, 2, false);
            iNewGameId = _is.Read(iNewGameId, 3, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(iBitRate, "iBitRate");
            _ds.Display(iSourceType, "iSourceType");
            _ds.Display(iNewGameId, "iNewGameId");
        }
    }
}
