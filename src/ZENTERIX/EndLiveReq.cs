/*
 * Request carrying only a UserId struct at tag 0. ReadFrom casts it back from Read's general
 * result; tId is null until set.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class EndLiveReq : JceStruct {
        public UserId tId { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tId, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tId = (UserId) _is.Read(tId, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tId, "tId");
        }
    }
}
