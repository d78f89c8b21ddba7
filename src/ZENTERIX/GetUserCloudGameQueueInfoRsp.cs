/*
 * Response struct built from two nested structs: queue push info at tag 0 and game base info at
 * tag 1. Both start as null until set or read, and each is encoded through its own WriteTo.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetUserCloudGameQueueInfoRsp : JceStruct {
        public CloudGameQueuePushInfo tCloudGameQueuePushInfo { get; set; }

        public CloudGameBaseInfo tGameBaseInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tCloudGameQueuePushInfo, 0);
            _os.Write(tGameBaseInfo, 1);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // Read yields a general value, so each result is cast to its concrete struct type;
            // with the flag false an absent tag keeps the current property value.
            tCloudGameQueuePushInfo = (CloudGameQueuePushInfo) _is.Read(tCloudGameQueuePushInfo, 0, false);
            tGameBaseInfo = (CloudGameBaseInfo) _is.Read(tGameBaseInfo, 1, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tCloudGameQueuePushInfo, "tCloudGameQueuePushInfo");
            _ds.Display(tGameBaseInfo, "tGameBaseInfo");
        }
    }
}
