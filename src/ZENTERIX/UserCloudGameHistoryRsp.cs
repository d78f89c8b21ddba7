/*
 * History response holding a list of CloudGameBaseInfo at tag 0, null until it is set or decoded.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class UserCloudGameHistoryRsp : JceStruct {
        public List<CloudGameBaseInfo> vGameInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(vGameInfo, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The list type is restored by casting the general Read result.
            vGameInfo = (List<CloudGameBaseInfo>) _is.Read(vGameInfo, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(vGameInfo, "vGameInfo");
        }
    }
}
