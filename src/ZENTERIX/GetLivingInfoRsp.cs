/*
 * An empty Jce struct: WriteTo and ReadFrom touch no tags, so its encoded body holds no fields,
 * and it adds no Display override.
 */
using Wup.Jce;

namespace ZENTERIX {
    public sealed class GetLivingInfoRsp : JceStruct {
        override public void WriteTo(JceOutputStream _os)  {
        }

        override public void ReadFrom(JceInputStream _is)  {
        }
    }
}
