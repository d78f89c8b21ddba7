/*
 * Carries a single int named Content at JCE tag 0, defaulting to 0, and serializes, reads and
 * displays only that field.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ClientHelloRequest : JceStruct {
        private int _Content = 0;

        public int Content {
            get { return _Content; }
            set { _Content = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(Content, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Not required on read; the current value is the fallback.
            Content = _is.Read(Content, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(Content, "Content");
        }
    }
}
