/*
 * Forwards Jce conversions to CP.IPC.JceSerialize, so the bytes produced here match what the pipe
 * code reads and writes.
 */
using Wup.Jce;

namespace CP.MainFrame.Utility
{
    /// <summary>
    /// Jce结构与字节互转 (与管道所用的 CP.IPC.JceSerialize 相同)
    /// </summary>
    internal static class JceSerialize
    {
        public static byte[] ToBytes(JceStruct st)
        {
            return CP.IPC.JceSerialize.ToBytes(st);
        }

        /// <summary>
        /// 解析失败返回null
        /// </summary>
        public static T FromBytes<T>(byte[] bytes) where T : JceStruct, new()
        {
            return CP.IPC.JceSerialize.FromBytes<T>(bytes);
        }
    }
}
