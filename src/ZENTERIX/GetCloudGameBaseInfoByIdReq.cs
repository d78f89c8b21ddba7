/*
 * Lookup request for one game's base info: a UserId at tag 0 and a game id string at tag 1.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameBaseInfoByIdReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// Defaults to empty, whereas tId starts null because it has no initializer.
        /// </summary>
        private string _sGameId = "";

        public string sGameId {
            get { return _sGameId; }
            set { _sGameId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sGameId, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            sGameId = _is.Read(sGameId, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sGameId, "sGameId");
        }
    }
}
