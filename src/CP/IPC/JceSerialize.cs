/*
 * Converts Jce structs to bytes and back, and to base64 text and back. The two decoders return
 * null instead of throwing on bad input, so callers must check for null.
 */
using System;
using Wup.Jce;

namespace CP.IPC
{
    // Jce 结构与字节、命令行字符串(base64)之间的转换
    public static class JceSerialize
    {
        public static byte[] ToBytes(JceStruct s)
        {
            var os = new JceOutputStream();
            // Each call uses a fresh output stream, so nothing carries over from one call to the
            // next.
            s.WriteTo(os);
            return os.ToByteArray();
        }

        // 数据为空或解不开时返回 null
        public static T FromBytes<T>(byte[] data) where T : JceStruct, new()
        {
            if (data == null) return null;
            try
            {
                var t = new T();
                t.ReadFrom(new JceInputStream(data));
                return t;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // 给子进程的 --arg= 参数
        public static string ToString(JceStruct s)
        {
            return Convert.ToBase64String(ToBytes(s));
        }

        public static T FromString<T>(string s) where T : JceStruct, new()
        {
            try
            {
                // A null string decodes as empty bytes. Text that is not base64 throws
                // FormatException, which is turned into null here.
                return FromBytes<T>(Convert.FromBase64String(s ?? ""));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
