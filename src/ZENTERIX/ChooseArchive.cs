/*
 * Carries one archive id at JCE tag 0, held as a string even though GameArchive stores its archive
 * id as a long.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class ChooseArchive : JceStruct {
        private string _archiveId = "";

        public string archiveId {
            get { return _archiveId; }
            set { _archiveId = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(archiveId, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Optional read, with the current id (initially empty) as the fallback.
            archiveId = _is.Read(archiveId, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(archiveId, "archiveId");
        }
    }
}
