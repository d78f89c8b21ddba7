/*
 * Reply holding one CloudGameConfigInfo struct at tag 0, cast back from Read's general result.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameConfigInfoRsp : JceStruct {
        public CloudGameConfigInfo tConfigInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tConfigInfo, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tConfigInfo = (CloudGameConfigInfo) _is.Read(tConfigInfo, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tConfigInfo, "tConfigInfo");
        }
    }
}
