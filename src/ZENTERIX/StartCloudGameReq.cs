/*
 * Request struct for starting a game. It carries the caller UserId, game id, startup arguments, an
 * app id and a signal protocol at tags 0 to 4. Strings default to empty and integers to 0, so an
 * unset field is still sent with its default.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class StartCloudGameReq : JceStruct {
        public UserId tId { get; set; }

        private string _sGameId = "";

        public string sGameId {
            get { return _sGameId; }
            set { _sGameId = value; }
        }

        /// <summary>
        /// A free-form string; this struct passes it through without parsing it.
        /// </summary>
        private string _sStartupArgs = "";

        public string sStartupArgs {
            get { return _sStartupArgs; }
            set { _sStartupArgs = value; }
        }

        /// <summary>
        /// Sent at tag 3; ReadFrom must read it from that same tag.
        /// </summary>
        private int _iAppId = 0;

        public int iAppId {
            get { return _iAppId; }
            set { _iAppId = value; }
        }

        private int _iSignalProtocol = 0;

        public int iSignalProtocol {
            get { return _iSignalProtocol; }
            set { _iSignalProtocol = value; }
        }

        /// <summary>
        /// Writes tags 0 to 4 in declaration order; a new field needs the next unused tag, 5, in
        /// both WriteTo and ReadFrom.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sGameId, 1);
            _os.Write(sStartupArgs, 2);
            _os.Write(iAppId, 3);
            _os.Write(iSignalProtocol, 4);
        }

        /// <summary>
        /// Every field is optional on read, so a shorter stream from a peer decodes with the
        /// trailing fields left at their defaults.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            sGameId = _is.Read(sGameId, 1, false);
            sStartupArgs = _is.Read(sStartupArgs, 2, false);
            iAppId = _is.Read(iAppId, 3, false);
            iSignalProtocol = _is.Read(iSignalProtocol, 4, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sGameId, "sGameId");
            _ds.Display(sStartupArgs, "sStartupArgs");
            _ds.Display(iAppId, "iAppId");
            _ds.Display(iSignalProtocol, "iSignalProtocol");
        }
    }
}
