/*
 * Hot-search reply holding a List of CloudGameBaseInfo at tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetHotSearchCloudGameRsp : JceStruct {
        public List<CloudGameBaseInfo> vHotGame { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(vHotGame, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The cast restores the list type; the current list, null on a new object, is the
            // fallback.
            vHotGame = (List<CloudGameBaseInfo>) _is.Read(vHotGame, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(vHotGame, "vHotGame");
        }
    }
}
