// Stand-in for the Jce/Wup serialization library: packs a request into a UniPacket and unpacks replies and pushes.
using System;
using Wup.Jce;

namespace Wup
{
    public static class WupHelper
    {
        public static UniPacket MakeupPacket<T>(T req, string servantName, string funcName)
        {
            var pkt = new UniPacket { ServantName = servantName, FuncName = funcName };
            if (req is JceStruct st)
            {
                var os = new JceOutputStream();
                st.WriteTo(os);
                pkt.Buffer = os.ToByteArray();
            }
            return pkt;
        }

        public static T PacketToResp<T>(UniPacket pkt)
        {
            return pkt == null ? default : ByteToResp<T>(pkt.Buffer);
        }

        /// <summary>Decodes a struct from its Jce bytes; default (null) on bad input.</summary>
        public static T ByteToResp<T>(byte[] data)
        {
            if (data == null || !typeof(JceStruct).IsAssignableFrom(typeof(T)))
                return default;
            try
            {
                var st = (JceStruct)Activator.CreateInstance(typeof(T));
                st.ReadFrom(new JceInputStream(data));
                return (T)(object)st;
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}
