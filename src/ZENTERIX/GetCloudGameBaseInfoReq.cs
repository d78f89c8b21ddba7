/*
 * Paged request: a UserId at tag 0 and an int page number at tag 1.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameBaseInfoReq : JceStruct {
        public UserId tId { get; set; }

        /// <summary>
        /// Defaults to 0, so a request built without setting iPage sends page 0.
        /// </summary>
        private int _iPage = 0;

        public int iPage {
            get { return _iPage; }
            set { _iPage = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            _os.Write(iPage, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            iPage = _is.Read(iPage, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(iPage, "iPage");
        }
    }
}
