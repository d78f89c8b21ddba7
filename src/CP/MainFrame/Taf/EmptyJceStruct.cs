/*
 * A Jce struct with no fields: writing emits nothing and reading consumes nothing.
 */
using Wup.Jce;

namespace CP.MainFrame.Taf
{
    /// <summary>
    /// 空的JceStruct
    /// </summary>
    public class EmptyJceStruct : JceStruct
    {
        public override void WriteTo(JceOutputStream _os)
        {
        }
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }
}
