/*
 * Detail-page reply pairing one CloudGameDetailInfo at tag 0 with a List of
 * CloudGameDetailPageTrialGameInfo at tag 1.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameDetailPageRsp : JceStruct {
        public CloudGameDetailInfo tGameInfo { get; set; }

        public List<CloudGameDetailPageTrialGameInfo> vTrialGameInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tGameInfo, 0);
            _os.Write(vTrialGameInfo, 1);
        }

        /// <summary>
        /// Both members start null. Each is cast back from Read's general result, with its current
        /// value passed as the fallback for a missing tag.
        /// </summary>
        override public void ReadFrom(JceInputStream _is)  {
            tGameInfo = (CloudGameDetailInfo) _is.Read(tGameInfo, 0, false);
            vTrialGameInfo = (List<CloudGameDetailPageTrialGameInfo>) _is.Read(vTrialGameInfo, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tGameInfo, "tGameInfo");
            _ds.Display(vTrialGameInfo, "vTrialGameInfo");
        }
    }
}
