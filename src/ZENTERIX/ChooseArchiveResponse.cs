/*
 * Holds one int result code at JCE tag 0, defaulting to 0, which WriteTo, ReadFrom and Display
 * handle alone.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ChooseArchiveResponse : JceStruct {
        private int _archiveResult = 0;

        public int archiveResult {
            get { return _archiveResult; }
            set { _archiveResult = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(archiveResult, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read as optional, passing the current value as the fallback for a missing tag.
            archiveResult = _is.Read(archiveResult, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(archiveResult, "archiveResult");
        }
    }
}
