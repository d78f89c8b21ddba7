/*
 * Wraps one CloudGameBaseInfo as a nested JCE struct at tag 0. tBaseInfo is null until set or
 * read, and ReadFrom casts the value read back to CloudGameBaseInfo.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameDetailInfo : JceStruct {
        public CloudGameBaseInfo tBaseInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tBaseInfo, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tBaseInfo = (CloudGameBaseInfo) _is.Read(tBaseInfo, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tBaseInfo, "tBaseInfo");
        }
    }
}
