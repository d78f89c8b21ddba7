/*
 * Empty heartbeat reply: WriteTo writes no fields and ReadFrom reads none.
 */
using Wup.Jce;

namespace ZENTERIX {
    public sealed class CloudGameHeartBeatRsp : JceStruct {
        override public void WriteTo(JceOutputStream _os)  {
        }

        override public void ReadFrom(JceInputStream _is)  {
        }
    }
}
