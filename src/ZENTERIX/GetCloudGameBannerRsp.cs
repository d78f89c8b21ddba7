/*
 * Banner reply holding a List of CloudGameBanner at tag 0.
 */
using System.Text;
using System.Collections.Generic;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetCloudGameBannerRsp : JceStruct {
        public List<CloudGameBanner> vBanner { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(vBanner, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The cast restores the list type from Read's general result. The current list, null
            // on a new object, is passed as the fallback.
            vBanner = (List<CloudGameBanner>) _is.Read(vBanner, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(vBanner, "vBanner");
        }
    }
}
