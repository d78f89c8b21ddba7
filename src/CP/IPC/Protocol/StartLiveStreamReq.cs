/*
 * A Jce struct with a stream name string at tag 0 and a long id at tag 1. The name starts empty
 * and the id starts at 0.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class StartLiveStreamReq : JceStruct {
        private string _sStreamName = "";

        public string sStreamName {
            get { return _sStreamName; }
            set { _sStreamName = value; }
        }

        private long _lLiveId = 0;

        public long lLiveId {
            get { return _lLiveId; }
            set { _lLiveId = value; }
        }

        /// <summary>
        /// Fields are written in tag order. ReadFrom uses the same tags and types, and a peer must
        /// do the same.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sStreamName, 0);
            _os.Write(lLiveId, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            sStreamName = _is.Read(sStreamName, 0, false);
            lLiveId = _is.Read(lLiveId, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sStreamName, "sStreamName");
            _ds.Display(lLiveId, "lLiveId");
        }
    }
}
