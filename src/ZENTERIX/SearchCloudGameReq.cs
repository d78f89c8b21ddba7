/*
 * Search request carrying a caller UserId at tag 0 and a keyword string at tag 1. The keyword
 * defaults to an empty string.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class SearchCloudGameReq : JceStruct {
        public UserId tId { get; set; }

        private string _sKeyword = "";

        public string sKeyword {
            get { return _sKeyword; }
            set { _sKeyword = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(sKeyword, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            // The keyword tag is optional on read; when it is absent the keyword stays the empty
            // default.
            sKeyword = _is.Read(sKeyword, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(sKeyword, "sKeyword");
        }
    }
}
