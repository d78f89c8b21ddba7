/*
 * Search result entry holding one CloudGameBaseInfo struct at tag 0.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameSearchItem : JceStruct {
        /// <summary>
        /// Has no initializer, so tGameInfo is null until it is set or read.
        /// </summary>
        public CloudGameBaseInfo tGameInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tGameInfo, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            tGameInfo = (CloudGameBaseInfo) _is.Read(tGameInfo, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tGameInfo, "tGameInfo");
        }
    }
}
