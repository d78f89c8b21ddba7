// Stand-in for the ZenterixFX framework's backend link: length-prefixed frames over TCP to the backend stand-in.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ZenterixFX.Log;
using ZenterixFX.NetService.Net;

namespace ZenterixFX.NetService
{
    /// <summary>
    /// Frame: 4-byte big-endian length of the rest, 1 byte kind, payload.
    /// Kinds: 1 request (UniPacket), 2 reply (UniPacket), 3 push (4-byte big-endian push id + Jce bytes),
    /// 4 register (8-byte big-endian uid + 1 byte, 1 register / 0 unregister).
    /// </summary>
    public class NetService
    {
        private const byte KindRequest = 1, KindReply = 2, KindPush = 3, KindRegister = 4;

        public static NetService Instance { get; } = new NetService();

        /// <summary>Raised on the link's reader thread for each push: push id, Jce bytes.</summary>
        public event Action<int, List<byte>> PushEvent;

        private class Pending
        {
            public TafReq Req;
            public Timer Timer;
        }

        private readonly object _lock = new object();
        private readonly object _sendLock = new object();
        private readonly Dictionary<int, Pending> _pending = new Dictionary<int, Pending>();
        private int _nextId;
        private string _host;
        private int _port;
        private bool _started;
        private TcpClient _client;

        /// <summary>Starts the background link; it reconnects every 2 s while down.</summary>
        public void Connect(string host, int port)
        {
            lock (_lock)
            {
                _host = host;
                _port = port;
                if (_started) return;
                _started = true;
            }
            new Thread(Run) { IsBackground = true, Name = "NetService" }.Start();
        }

        /// <summary>Sends the request; req.OnCallRsp is called once, on a pool thread.</summary>
        public void Req(TafReq req)
        {
            int id = Interlocked.Increment(ref _nextId);
            var pending = new Pending { Req = req };
            lock (_lock)
                _pending[id] = pending;
            byte[] payload = null;
            try
            {
                req.reqPack.RequestId = id;
                payload = req.reqPack.Encode();
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("NetService encode failed", e);
            }
            if (payload == null || !Send(KindRequest, payload))
            {
                Complete(id, -1, null);
                return;
            }
            long timeout = req.lTimeoutTime > 0 ? req.lTimeoutTime : 10000;
            pending.Timer = new Timer(_ => Complete(id, -3, null), null, timeout, Timeout.Infinite);
        }

        public void WsRegister(long uid, bool register = true)
        {
            byte[] payload = new byte[9];
            BinaryPrimitives.WriteInt64BigEndian(payload, uid);
            payload[8] = (byte)(register ? 1 : 0);
            if (!Send(KindRegister, payload))
                Logging.Impl.Error($"NetService WsRegister uid={uid} register={register} not sent");
        }

        private void Complete(int id, int iSuccess, Wup.UniPacket retPack)
        {
            Pending pending;
            lock (_lock)
            {
                if (!_pending.Remove(id, out pending)) return;
            }
            pending.Timer?.Dispose();
            var req = pending.Req;
            var rsp = new TafRsp
            {
                iSuccess = iSuccess,
                retCode = retPack?.Ret ?? 0,
                eReqMode = req.eReqMode,
                retPack = retPack,
                reqContext = req.reqContext
            };
            Task.Run(() =>
            {
                try { req.OnCallRsp?.Invoke(rsp); }
                catch (Exception e) { Logging.Impl.Exception("NetService OnCallRsp", e); }
            });
        }

        private bool Send(byte kind, byte[] payload)
        {
            byte[] frame = new byte[5 + payload.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, 1 + payload.Length);
            frame[4] = kind;
            Buffer.BlockCopy(payload, 0, frame, 5, payload.Length);
            lock (_sendLock)
            {
                var client = _client;
                if (client == null) return false;
                try
                {
                    client.GetStream().Write(frame, 0, frame.Length);
                    return true;
                }
                catch (Exception e)
                {
                    Logging.Impl.Error("NetService send failed: " + e.Message);
                    client.Close();
                    return false;
                }
            }
        }

        private void Run()
        {
            bool wasUp = true;
            while (true)
            {
                TcpClient client = new TcpClient { NoDelay = true };
                try
                {
                    string host;
                    int port;
                    lock (_lock) { host = _host; port = _port; }
                    client.Connect(host, port);
                    lock (_sendLock) _client = client;
                    Logging.Impl.Info($"NetService connected to {host}:{port}");
                    wasUp = true;
                    ReadLoop(client.GetStream());
                }
                catch (Exception e)
                {
                    if (wasUp)
                        Logging.Impl.Error("NetService link down: " + e.Message);
                    wasUp = false;
                }
                lock (_sendLock) _client = null;
                client.Close();
                Thread.Sleep(2000);
            }
        }

        private void ReadLoop(NetworkStream stream)
        {
            byte[] head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head, 0, 4);
                int len = BinaryPrimitives.ReadInt32BigEndian(head);
                if (len < 1) throw new IOException("bad frame length " + len);
                byte[] body = new byte[len];
                stream.ReadExactly(body, 0, len);
                if (body[0] == KindReply)
                {
                    var pack = Wup.UniPacket.Decode(body[1..]);
                    Complete(pack.RequestId, 0, pack);
                }
                else if (body[0] == KindPush && len >= 5)
                {
                    int pushId = BinaryPrimitives.ReadInt32BigEndian(body.AsSpan(1, 4));
                    try { PushEvent?.Invoke(pushId, new List<byte>(body[5..])); }
                    catch (Exception e) { Logging.Impl.Exception("NetService push " + pushId, e); }
                }
            }
        }
    }
}
