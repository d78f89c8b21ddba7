/*
 * Request struct with a caller UserId at tag 0 and an integer signal protocol at tag 1.
 * StartCloudGameReq carries a field of the same name, but there it sits at tag 4.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetUserRunningGameReq : JceStruct {
        public UserId tId { get; set; }

        private int _iSignalProtocol = 0;

        public int iSignalProtocol {
            get { return _iSignalProtocol; }
            set { _iSignalProtocol = value; }
        }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
            // Tag 1 here must match the tag in ReadFrom; changing either side alone shifts the
            // field for any peer.
            _os.Write(iSignalProtocol, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
            iSignalProtocol = _is.Read(iSignalProtocol, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
            _ds.Display(iSignalProtocol, "iSignalProtocol");
        }
    }
}
