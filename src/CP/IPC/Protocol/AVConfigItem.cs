/*
 * A Jce struct of two strings, first at tag 0 and second at tag 1, each starting as an empty
 * string.
 */
using System.Text;
using Wup.Jce;

namespace CP.IPC.Protocol {
    public sealed class AVConfigItem : JceStruct {
        private string _first = "";

        public string first {
            get { return _first; }
            set { _first = value; }
        }

        private string _second = "";

        public string second {
            get { return _second; }
            set { _second = value; }
        }

        /// <summary>
        /// The tags here and in ReadFrom must match each other and the peer's definition, or values
        /// land in the wrong property.
        /// </summary>
        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(first, 0);
            _os.Write(second, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            first = _is.Read(first, 0, false);
            second = _is.Read(second, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(first, "first");
            _ds.Display(second, "second");
        }
    }
}
