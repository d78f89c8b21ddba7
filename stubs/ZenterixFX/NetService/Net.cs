// Stand-in for the ZenterixFX framework's request/reply types of its backend link.
using System;

namespace ZenterixFX.NetService.Net
{
    public enum ReqMode
    {
        normal,
        Async,
        Sync,
        Direct,
        NativeOnly,
        TCP,
        COMPOSE
    }

    public class TafReq
    {
        public Wup.UniPacket reqPack;
        public ReqMode eReqMode;
        /// <summary>Milliseconds to wait for the reply; 10000 when not positive.</summary>
        public long lTimeoutTime;
        public object reqContext;
        /// <summary>Called exactly once with the reply or the failure.</summary>
        public Action<TafRsp> OnCallRsp;
    }

    public class TafRsp
    {
        /// <summary>0 on a reply; -1 when not connected or the send failed; -3 on timeout.</summary>
        public int iSuccess;
        public int retCode;
        public ReqMode eReqMode;
        public Wup.UniPacket retPack;
        public object reqContext;
    }
}
