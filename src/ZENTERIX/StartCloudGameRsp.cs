/*
 * Response to a game start. It gives the room id, server IP and port, heartbeat interval, stream
 * session id, a string-to-string map of report parameters and a message, at tags 0 to 6. These sit
 * two tags lower than the matching fields of GetUserRunningGameRsp, so the two classes must not
 * decode each other's bytes.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class StartCloudGameRsp : JceStruct {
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

        /// <summary>
        /// Unlike the string and integer fields, the map has no initializer and is null until it is
        /// set or decoded.
        /// </summary>
        public Dictionary<string, string> mpReportParams { get; set; }

        private string _sMessage = "";

        public string sMessage {
            get { return _sMessage; }
            set { _sMessage = value; }
        }

        /// <summary>
        /// The map at tag 5 sits between the session id and the message; ReadFrom must read it from
        /// the same tag for the message at tag 6 to land correctly.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sRoomId, 0);
            _os.Write(sServerIP, 1);
            _os.Write(iServerPort, 2);
            _os.Write(iHeartBeatInterval, 3);
            _os.Write(lStreamSessionId, 4);
            _os.Write(mpReportParams, 5);
            _os.Write(sMessage, 6);
        }

        /// <summary>
        /// Reads mirror the write tags one for one; each is optional, so absent tags keep the
        /// current values.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            sRoomId = _is.Read(sRoomId, 0, false);
            sServerIP = _is.Read(sServerIP, 1, false);
            iServerPort = _is.Read(iServerPort, 2, false);
            iHeartBeatInterval = _is.Read(iHeartBeatInterval, 3, false);
            lStreamSessionId = _is.Read(lStreamSessionId, 4, false);
            // The map is cast back from the general value Read returns.
            mpReportParams = (Dictionary<string, string>) _is.Read(mpReportParams, 5, false);
            sMessage = _is.Read(sMessage, 6, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sRoomId, "sRoomId");
            _ds.Display(sServerIP, "sServerIP");
            _ds.Display(iServerPort, "iServerPort");
            _ds.Display(iHeartBeatInterval, "iHeartBeatInterval");
            _ds.Display(lStreamSessionId, "lStreamSessionId");
            _ds.Display(mpReportParams, "mpReportParams");
            _ds.Display(sMessage, "sMessage");
        }
    }
}
