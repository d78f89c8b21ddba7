/*
 * Queue notice that wraps a single CloudGameQueuePushInfo as a nested struct at tag 0.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameQueueNotice : JceStruct {
        public CloudGameQueuePushInfo tCloudGameQueuePushInfo { get; set; }

        override public void WriteTo(JceOutputStream _os)  {
            _os.Write(tCloudGameQueuePushInfo, 0);
        }

        override public void ReadFrom(JceInputStream _is)  {
            // The cast restores the nested type from Read's general result, and the current value
            // is passed in as the fallback for a missing tag.
            tCloudGameQueuePushInfo = (CloudGameQueuePushInfo) _is.Read(tCloudGameQueuePushInfo, 0, false);
        }

        override public void Display(StringBuilder _os, int _level) {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tCloudGameQueuePushInfo, "tCloudGameQueuePushInfo");
        }
    }
}
