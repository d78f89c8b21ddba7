/*
 * Response struct describing a running game: caller id, game and room ids, server address and
 * port, heartbeat interval, stream session id and nested game info, at tags 0 to 7.
 * StartCloudGameRsp shares five of these fields but places them at tags 0 to 4 instead of 2 to 6.
 * The two classes therefore cannot decode each other's bytes.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetUserRunningGameRsp : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// String fields start as empty strings, so a fresh instance never exposes null text unless
        /// a caller assigns it.
        /// </summary>
        private string _sGameId = "";

        public string sGameId {
            get { return _sGameId; }
            set { _sGameId = value; }
        }

        private string _sRoomId = "";

        public string sRoomId {
            get { return _sRoomId; }
            set { _sRoomId = value; }
        }

        private string _sServerIP = "";

        public string sServerIP {
            get { return _sServerIP; }
            set { _sServerIP = value; }
        }

        /// <summary>
        /// The port travels as a plain int; nothing here checks that it falls in the 0 to 65535
        /// range.
        /// </summary>
        private int _iServerPort = 0;

        public int iServerPort {
            get { return _iServerPort; }
            set { _iServerPort = value; }
        }

        private int _iHeartBeatInterval = 0;

        public int iHeartBeatInterval {
            get { return _iHeartBeatInterval; }
            set { _iHeartBeatInterval = value; }
        }

        private long _lStreamSessionId = 0;

        public long lStreamSessionId {
            get { return _lStreamSessionId; }
            set { _lStreamSessionId = value; }
        }

        public CloudGameBaseInfo tGameInfo { get; set; }

        /// <summary>
        /// Tags run 0 to 7 in declaration order. ReadFrom must assign each field from the same tag,
        /// or, for example, iServerPort would pick up the heartbeat value.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sGameId, 1);
            _os.Write(sRoomId, 2);
            _os.Write(sServerIP, 3);
            _os.Write(iServerPort, 4);
            _os.Write(iHeartBeatInterval, 5);
            _os.Write(lStreamSessionId, 6);
            _os.Write(tGameInfo, 7);
        }

        /// <summary>
        /// Each field is optional on read, so a stream holding only tags 0 to 3 leaves the port,
        /// interval and session id at 0 and tGameInfo at whatever it held before.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            sGameId = _is.Read(sGameId, 1, false);
            sRoomId = _is.Read(sRoomId, 2, false);
            sServerIP = _is.Read(sServerIP, 3, false);
            iServerPort = _is.Read(iServerPort, 4, false);
            iHeartBeatInterval = _is.Read(iHeartBeatInterval, 5, false);
            lStreamSessionId = _is.Read(lStreamSessionId, 6, false);
            tGameInfo = (CloudGameBaseInfo) _is.Read(tGameInfo, 7, false);
        }

        /// <summary>
        /// Display prints the fields in tag order, which keeps debug dumps aligned with the wire
        /// layout.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sGameId, "sGameId");
            _ds.Display(sRoomId, "sRoomId");
            _ds.Display(sServerIP, "sServerIP");
            _ds.Display(iServerPort, "iServerPort");
            _ds.Display(iHeartBeatInterval, "iHeartBeatInterval");
            _ds.Display(lStreamSessionId, "lStreamSessionId");
            _ds.Display(tGameInfo, "tGameInfo");
        }
    }
}
