/*
 * Holds one message string at JCE tag 0, starting empty; WriteTo, ReadFrom and Display each handle
 * just that field.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CGSignRsp : JceStruct {
        private string _sMsg = "";

        public string sMsg {
            get { return _sMsg; }
            set { _sMsg = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sMsg, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Optional read, with the current message as the fallback.
            sMsg = _is.Read(sMsg, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sMsg, "sMsg");
        }
    }
}
