// Stand-in for the backend's TCP gateway: length-prefixed frames with UniPacket requests and replies, pushes by uid, and uid registrations.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace CloudGameServer
{
    /// <summary>Frame: 4-byte big-endian length of the rest, 1 byte kind (1 request, 2 reply, 3 push, 4 register), payload.</summary>
    public class TafServer
    {
        private class Conn
        {
            public TcpClient Client;
            public readonly HashSet<long> Uids = new();
        }

        private readonly List<Conn> _conns = new();
        public Backend Backend;

        public void Start(IPAddress ip, int port)
        {
            var listener = new TcpListener(ip, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var c = new Conn { Client = listener.AcceptTcpClient() };
                    c.Client.NoDelay = true;
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(Conn c)
        {
            lock (_conns) _conns.Add(c);
            Backend.Log($"taf connection from {c.Client.Client.RemoteEndPoint}");
            try
            {
                var stream = c.Client.GetStream();
                var head = new byte[4];
                while (true)
                {
                    stream.ReadExactly(head);
                    var body = new byte[BinaryPrimitives.ReadInt32BigEndian(head)];
                    stream.ReadExactly(body);
                    if (body.Length > 0 && body[0] == 1)
                    {
                        var req = UniPacket.Decode(body[1..]);
                        long uid = (new JceInputStream(req.Buffer).Read<UserId>(null, 0, false) as UserId)?.lUid ?? 0;
                        if (uid != 0)
                            lock (_conns) c.Uids.Add(uid);
                        Send(c, 2, Backend.Handle(req, uid).Encode());
                    }
                    else if (body.Length >= 10 && body[0] == 4)
                    {
                        long uid = BinaryPrimitives.ReadInt64BigEndian(body.AsSpan(1, 8));
                        lock (_conns)
                            _ = body[9] == 1 ? c.Uids.Add(uid) : c.Uids.Remove(uid);
                        Backend.Log($"register uid={uid} flag={body[9]}");
                    }
                }
            }
            catch (Exception e)
            {
                Backend.Log($"taf connection closed: {e.Message}");
            }
            finally
            {
                lock (_conns) _conns.Remove(c);
                c.Client.Close();
            }
        }

        private static void Send(Conn c, byte kind, byte[] payload)
        {
            var frame = new byte[5 + payload.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, 1 + payload.Length);
            frame[4] = kind;
            payload.CopyTo(frame, 5);
            lock (c)
            {
                try { c.Client.GetStream().Write(frame); }
                catch (Exception) { c.Client.Close(); }
            }
        }

        /// <summary>Sends a push to each connection that carries the uid; returns how many.</summary>
        public int Push(long uid, int id, byte[] jce)
        {
            var payload = new byte[4 + jce.Length];
            BinaryPrimitives.WriteInt32BigEndian(payload, id);
            jce.CopyTo(payload, 4);
            List<Conn> to;
            lock (_conns) to = _conns.Where(c => c.Uids.Contains(uid)).ToList();
            foreach (var c in to) Send(c, 3, payload);
            return to.Count;
        }
    }
}
