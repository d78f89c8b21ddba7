/*
 * A Jce struct of 24 settings, tagged 0 through 23 in declaration order. WriteTo, ReadFrom and
 * Display each walk the fields in that same order with the same tags. So when a field is added,
 * removed or retyped, all three lists must change together. Strings start as empty strings,
 * numbers at 0 and the one flag at false.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class GameProcessArgs : JceStruct {
        /// <summary>
        /// This is a long, so it goes through the 64-bit overloads, and a peer must declare tag 0
        /// with a matching type.
        /// </summary>
        private long _host = 0;

        public long host {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// top and left are ints, while width and height below are doubles. Each tag is written
        /// with the overload for its own type.
        /// </summary>
        private int _top = 0;

        public int top {
            get { return _top; }
            set { _top = value; }
        }

        private int _left = 0;

        public int left {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// These are doubles, so fractional sizes survive the round trip.
        /// </summary>
        private double _width = 0;

        public double width {
            get { return _width; }
            set { _width = value; }
        }

        private double _height = 0;

        public double height {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Like every string here, it starts as an empty string rather than null.
        /// </summary>
        private string _pipeName = "";

        public string pipeName {
            get { return _pipeName; }
            set { _pipeName = value; }
        }

        private long _userid = 0;

        public long userid {
            get { return _userid; }
            set { _userid = value; }
        }

        /// <summary>
        /// SessionId and userid are both longs, at tags 7 and 6, while RoomId at tag 8 is a string.
        /// </summary>
        private long _SessionId = 0;

        public long SessionId {
            get { return _SessionId; }
            set { _SessionId = value; }
        }

        private string _RoomId = "";

        public string RoomId {
            get { return _RoomId; }
            set { _RoomId = value; }
        }

        private int _appid = 0;

        public int appid {
            get { return _appid; }
            set { _appid = value; }
        }

        /// <summary>
        /// Int fields such as mouseType and ResType carry bare numbers, and this struct gives them
        /// no meaning.
        /// </summary>
        private int _mouseType = 0;

        public int mouseType {
            get { return _mouseType; }
            set { _mouseType = value; }
        }

        private int _ResType = 0;

        public int ResType {
            get { return _ResType; }
            set { _ResType = value; }
        }

        /// <summary>
        /// A double at tag 12, separate from Scale at tag 23; nothing in this struct relates the
        /// two.
        /// </summary>
        private double _ratio = 0;

        public double ratio {
            get { return _ratio; }
            set { _ratio = value; }
        }

        /// <summary>
        /// A free-form string; nothing here limits its length or content.
        /// </summary>
        private string _ua = "";

        public string ua {
            get { return _ua; }
            set { _ua = value; }
        }

        private string _gameType = "";

        public string gameType {
            get { return _gameType; }
            set { _gameType = value; }
        }

        private string _gameID = "";

        public string gameID {
            get { return _gameID; }
            set { _gameID = value; }
        }

        /// <summary>
        /// The only bool field, at tag 16.
        /// </summary>
        private bool _debugEnv = false;

        public bool debugEnv {
            get { return _debugEnv; }
            set { _debugEnv = value; }
        }

        private int _bitrate = 0;

        public int bitrate {
            get { return _bitrate; }
            set { _bitrate = value; }
        }

        private string _reportSession = "";

        public string reportSession {
            get { return _reportSession; }
            set { _reportSession = value; }
        }

        private int _Recovery = 0;

        public int Recovery {
            get { return _Recovery; }
            set { _Recovery = value; }
        }

        /// <summary>
        /// TransferIp and ServerIp are plain strings, and no address format is checked here.
        /// </summary>
        private string _TransferIp = "";

        public string TransferIp {
            get { return _TransferIp; }
            set { _TransferIp = value; }
        }

        private string _ServerIp = "";

        public string ServerIp {
            get { return _ServerIp; }
            set { _ServerIp = value; }
        }

        private int _iCodeRateType = 0;

        public int iCodeRateType {
            get { return _iCodeRateType; }
            set { _iCodeRateType = value; }
        }

        /// <summary>
        /// This is the highest tag in use, so a new field would take tag 24 in all three methods
        /// below.
        /// </summary>
        private double _Scale = 0;

        public double Scale {
            get { return _Scale; }
            set { _Scale = value; }
        }

        /// <summary>
        /// Calls Write once per field, in ascending tag order from 0 to 23.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(host, 0);
            _os.Write(top, 1);
            _os.Write(left, 2);
            _os.Write(width, 3);
            _os.Write(height, 4);
            _os.Write(pipeName, 5);
            _os.Write(userid, 6);
            _os.Write(SessionId, 7);
            _os.Write(RoomId, 8);
            _os.Write(appid, 9);
            _os.Write(mouseType, 10);
            _os.Write(ResType, 11);
            _os.Write(ratio, 12);
            _os.Write(ua, 13);
            _os.Write(gameType, 14);
            _os.Write(gameID, 15);
            _os.Write(debugEnv, 16);
            _os.Write(bitrate, 17);
            _os.Write(reportSession, 18);
            _os.Write(Recovery, 19);
            _os.Write(TransferIp, 20);
            _os.Write(ServerIp, 21);
            _os.Write(iCodeRateType, 22);
            _os.Write(Scale, 23);
        }

        /// <summary>
        /// Reads the same 24 tags in the same order, and each property's current value is passed in
        /// along with its tag.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            // Each assignment replaces the property with what Read returns for that tag.
            host = _is.Read(host, 0, false);
            top = _is.Read(top, 1, false);
            left = _is.Read(left, 2, false);
            width = _is.Read(width, 3, false);
            height = _is.Read(height, 4, false);
            pipeName = _is.Read(pipeName, 5, false);
            userid = _is.Read(userid, 6, false);
            SessionId = _is.Read(SessionId, 7, false);
            RoomId = _is.Read(RoomId, 8, false);
            appid = _is.Read(appid, 9, false);
            mouseType = _is.Read(mouseType, 10, false);
            ResType = _is.Read(ResType, 11, false);
            ratio = _is.Read(ratio, 12, false);
            ua = _is.Read(ua, 13, false);
            gameType = _is.Read(gameType, 14, false);
            gameID = _is.Read(gameID, 15, false);
            debugEnv = _is.Read(debugEnv, 16, false);
            bitrate = _is.Read(bitrate, 17, false);
            reportSession = _is.Read(reportSession, 18, false);
            Recovery = _is.Read(Recovery, 19, false);
            TransferIp = _is.Read(TransferIp, 20, false);
            ServerIp = _is.Read(ServerIp, 21, false);
            iCodeRateType = _is.Read(iCodeRateType, 22, false);
            Scale = _is.Read(Scale, 23, false);
        }
        
        /// <summary>
        /// The labels match the property names, and this text is not part of the encoded bytes.
        /// </summary>
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(host, "host");
            _ds.Display(top, "top");
            _ds.Display(left, "left");
            _ds.Display(width, "width");
            _ds.Display(height, "height");
            _ds.Display(pipeName, "pipeName");
            _ds.Display(userid, "userid");
            _ds.Display(SessionId, "SessionId");
            _ds.Display(RoomId, "RoomId");
            _ds.Display(appid, "appid");
            _ds.Display(mouseType, "mouseType");
            _ds.Display(ResType, "ResType");
            _ds.Display(ratio, "ratio");
            _ds.Display(ua, "ua");
            _ds.Display(gameType, "gameType");
            _ds.Display(gameID, "gameID");
            _ds.Display(debugEnv, "debugEnv");
            _ds.Display(bitrate, "bitrate");
            _ds.Display(reportSession, "reportSession");
            _ds.Display(Recovery, "Recovery");
            _ds.Display(TransferIp, "TransferIp");
            _ds.Display(ServerIp, "ServerIp");
            _ds.Display(iCodeRateType, "iCodeRateType");
            _ds.Display(Scale, "Scale");
        }
    }
}
