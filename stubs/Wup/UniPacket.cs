// Stand-in for the Jce/Wup serialization library: the request/response envelope of a servant call.
using Wup.Jce;

namespace Wup
{
    public class UniPacket
    {
        public int RequestId { get; set; }
        public string ServantName { get; set; } = "";
        public string FuncName { get; set; } = "";
        /// <summary>The servant function's return code (replies only).</summary>
        public int Ret { get; set; }
        /// <summary>The request or response struct as Jce bytes.</summary>
        public byte[] Buffer { get; set; } = new byte[0];

        public byte[] Encode()
        {
            var os = new JceOutputStream();
            os.Write(3, 1);
            os.Write(RequestId, 4);
            os.Write(ServantName, 5);
            os.Write(FuncName, 6);
            os.Write(Buffer, 7);
            os.Write(Ret, 8);
            return os.ToByteArray();
        }

        public static UniPacket Decode(byte[] data)
        {
            var js = new JceInputStream(data);
            js.Read(0, 1, true);
            return new UniPacket
            {
                RequestId = js.Read(0, 4, true),
                ServantName = js.Read("", 5, true),
                FuncName = js.Read("", 6, true),
                Buffer = (byte[])js.Read(new byte[0], 7, false),
                Ret = js.Read(0, 8, false),
            };
        }
    }
}
