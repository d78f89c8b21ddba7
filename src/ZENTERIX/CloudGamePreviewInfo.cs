/*
 * Holds one preview picture URL string at tag 0, with a Display dump under the same name.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGamePreviewInfo : JceStruct {
        private string _sPicUrl = "";

        public string sPicUrl {
            get { return _sPicUrl; }
            set { _sPicUrl = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(sPicUrl, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // If tag 0 is absent, sPicUrl keeps its current value, which is empty on a new object.
            sPicUrl = _is.Read(sPicUrl, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sPicUrl, "sPicUrl");
        }
    }
}
