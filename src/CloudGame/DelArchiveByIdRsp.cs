/*
 * An empty JCE response that writes and reads no fields.
 */
using Wup.Jce;

namespace CloudGame {
    public sealed class DelArchiveByIdRsp : JceStruct {
        override public void WriteTo(JceOutputStream _os)  {
        }

        override public void ReadFrom(JceInputStream _is)  {
        }
    }
}
