/*
 * Pairs an int ev under tag 0 with a string content under tag 1 in one Jce struct.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameCommonEvent : JceStruct {
        /// <summary>
        /// ev is an auto-property with no explicit backing field, unlike content, and as an int it
        /// defaults to 0.
        /// </summary>
        public int ev { get; set; }

        /// <summary>
        /// content starts as an empty string, so a fresh object writes an empty string under tag 1.
        /// </summary>
        private string _content = "";

        public string content {
            get { return _content; }
            set { _content = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(ev, 0);
            _os.Write(content, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            ev = _is.Read(ev, 0, false);
            content = _is.Read(content, 1, false);
        }
        
        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // The printed label is "event", not the property name ev, so dumps do not match the
            // property name.
            _ds.Display(ev, "event");
            _ds.Display(content, "content");
        }
    }
}
