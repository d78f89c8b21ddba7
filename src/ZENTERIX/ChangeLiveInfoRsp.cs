/*
 * Holds a single message string at JCE tag 0 that starts empty and is written, read and displayed
 * alone.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ChangeLiveInfoRsp : JceStruct {
        private string _sMessage = "";

        public string sMessage {
            get { return _sMessage; }
            set { _sMessage = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sMessage, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read as not required, so the existing message serves as the fallback.
            sMessage = _is.Read(sMessage, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sMessage, "sMessage");
        }
    }
}
