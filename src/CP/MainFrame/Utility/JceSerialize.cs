using System;
using Wup.Jce;

namespace CP.MainFrame.Utility
{
    /// <summary>
    /// Jce结构与字节互转
    /// </summary>
    internal static class JceSerialize
    {
        public static byte[] ToBytes(JceStruct st)
        {
            var os = new JceOutputStream();
            st.WriteTo(os);
            return os.ToByteArray();
        }

        /// <summary>
        /// 解析失败返回null
        /// </summary>
        public static T FromBytes<T>(byte[] bytes) where T : JceStruct, new()
        {
            if (bytes == null)
            {
                return null;
            }
            try
            {
                var st = new T();
                st.ReadFrom(new JceInputStream(bytes));
                return st;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
