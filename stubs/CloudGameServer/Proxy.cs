// Stand-in for the cloud machine's proxy: one WebSocket per room carrying Jce CloudGamePackets (login, heartbeat, ping and the control protocols).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CloudGame;
using Microsoft.AspNetCore.Http;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace CloudGameServer
{
    public class WsPeer
    {
        public readonly WebSocket Ws;
        private readonly SemaphoreSlim _send = new(1, 1);

        /// <summary>Set once the stream-ready push (1005) went out on this connection.</summary>
        public bool AvReady;

        public WsPeer(WebSocket ws) => Ws = ws;

        public async Task Send(byte[] data)
        {
            await _send.WaitAsync();
            try { await Ws.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None); }
            catch (Exception) { }
            finally { _send.Release(); }
        }

        public async Task Close()
        {
            await _send.WaitAsync();
            try { await Ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "room stopped", CancellationToken.None); }
            catch (Exception) { }
            finally { _send.Release(); }
        }
    }

    public class Proxy
    {
        private static readonly byte[] CursorPng = MakeCursor();
        private static readonly string CursorMd5 = Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(CursorPng));
        private static readonly string Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private readonly Backend _be;
        private readonly Options _opt;

        public Proxy(Backend be, Options opt)
        {
            _be = be;
            _opt = opt;
        }

        private static T Jce<T>(System.Collections.Generic.List<byte> b) where T : JceStruct, new() => Jce<T>(b?.ToArray());

        private static T Jce<T>(byte[] b) where T : JceStruct, new() => WupHelper.ByteToResp<T>(b ?? new byte[0]);

        private static byte[] Bytes(JceStruct s)
        {
            var os = new JceOutputStream();
            s.WriteTo(os);
            return os.ToByteArray();
        }

        private static byte[] Packet(string cmd, byte[] body, string requestId) =>
            Bytes(new CloudGamePacket { sToken = "", sCommand = cmd, packetBytes = body.ToList(), sRequestId = requestId ?? "" });

        private static byte[] Control(int protocolId, byte[] body, string requestId) =>
            Packet("control", Bytes(new ProtocolPacket { protocolId = protocolId, packetBytes = body.ToList() }), requestId);

        public async Task Serve(HttpContext ctx)
        {
            if (!ctx.WebSockets.IsWebSocketRequest)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            var peer = new WsPeer(await ctx.WebSockets.AcceptWebSocketAsync());
            Room room = null;
            var msg = new MemoryStream();
            var buf = new byte[65536];
            try
            {
                while (true)
                {
                    var r = await peer.Ws.ReceiveAsync(buf, CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    msg.Write(buf, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    var pkt = Jce<CloudGamePacket>(msg.ToArray());
                    msg.SetLength(0);
                    if (pkt == null) continue;
                    var body = pkt.packetBytes?.ToArray() ?? new byte[0];
                    switch (pkt.sCommand)
                    {
                        case "userlogin":
                            room = _be.Login(Jce<UserLogin>(body)?.sRoomId, peer);
                            Backend.Log($"ws userlogin room={room?.Id ?? "unknown"}");
                            if (room == null)
                            {
                                await peer.Close();
                                break;
                            }
                            await peer.Send(Packet("userlogin", body, pkt.sRequestId));
                            break;
                        case "heartbeat":
                            await peer.Send(Packet("heartbeat", body, pkt.sRequestId));
                            break;
                        case "ping":
                            var ping = Jce<CloudGamePing>(body);
                            if (ping == null) break;
                            ping.lProxySendTs = DateTime.Now.Ticks;
                            ping.lPorxyBackTs = DateTime.Now.Ticks;
                            await peer.Send(Packet("ping", Bytes(ping), pkt.sRequestId));
                            break;
                        case "control" when room != null:
                            await OnControl(room, peer, Jce<ProtocolPacket>(body), pkt.sRequestId);
                            break;
                        default:
                            Backend.Log($"ws {pkt.sCommand} ignored (room={room?.Id})");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Backend.Log($"ws room={room?.Id} closed: {e.Message}");
            }
        }

        private async Task OnControl(Room room, WsPeer peer, ProtocolPacket pp, string requestId)
        {
            if (pp == null) return;
            var body = pp.packetBytes?.ToArray() ?? new byte[0];
            Task Reply(int id, byte[] b) => peer.Send(Control(id, b, requestId));
            Task Notify(int id, byte[] b) => peer.Send(Control(id, b, ""));
            if (pp.protocolId != 999 && pp.protocolId != 1006)
                Backend.Log($"ws room={room.Id} control {pp.protocolId}");
            switch (pp.protocolId)
            {
                case 1001:
                    await Reply(1002, body);
                    break;
                case 999:
                    await Reply(998, body);
                    break;
                case 1003:
                    var codec = Jce<CloudGameAVCodec>(body);
                    await Reply(1004, Bytes(new ChangeAvCodeRes { rs = codec == null ? 1 : 0, avcode_data = body.ToList() }));
                    if (codec != null && !peer.AvReady)
                    {
                        peer.AvReady = true;
                        await Notify(1005, new byte[0]);
                    }
                    break;
                case 1014:
                    await Reply(1015, Bytes(new ZENTERIX.CloudGameServer { serverIp = _opt.Host, env = Jce<ZENTERIX.CloudGameServer>(body)?.env ?? 0, version = Version }));
                    break;
                case 2011:
                    await Notify(2010, Bytes(new CloudCursorData
                    {
                        visable = 1, width = 16, height = 16, cursor_image_data = CursorPng.ToList(), cloud_version = 1,
                        data_md5 = CursorMd5, cursor_image_type = "1", sn = Jce<QueryCloudCursorDataReq>(body)?.sn ?? 0,
                    }));
                    break;
                case 1030:
                    int pad = _be.PlugPad(room);
                    await Reply(1031, Bytes(new GamePadRes { code = pad > 0 ? (int)GamePadCode.GPC_SUCCESS : (int)GamePadCode.GPC_FAILURE, sn = Jce<GamePadPlugInReq>(body)?.sn ?? 0, id = pad }));
                    break;
                case 1039:
                    int id = Jce<GamePadUnPlugInReq>(body)?.id ?? 0;
                    await Reply(1040, Bytes(new GamePadRes { code = _be.UnplugPad(room, id) ? (int)GamePadCode.GPC_SUCCESS : (int)GamePadCode.GPC_FAILURE, id = id }));
                    break;
                case 2018:
                    await Reply(2019, Bytes(new ChooseArchiveResponse { archiveResult = _be.HasArchive(room, Jce<ChooseArchive>(body)?.archiveId) ? (int)ChooseArchiveResult.CHOOSE_ARCHIVE_SUCCESS : (int)ChooseArchiveResult.CHOOSE_ARCHIVE_NOT_EXIST }));
                    break;
                case 2015:
                    await Reply(2016, new byte[0]);
                    break;
                case 1012:
                case 1006:
                case 1034:
                    break;
                default:
                    Backend.Log($"ws room={room.Id} control {pp.protocolId} has no handler");
                    break;
            }
        }

        /// <summary>A 16x16 arrow as an RGBA PNG.</summary>
        private static byte[] MakeCursor()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < 16; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < 16; x++)
                {
                    bool inside = x <= y && x + y / 2 < 14;
                    bool edge = inside && (x == 0 || x == y || x + y / 2 >= 12);
                    raw.Write(inside ? (edge ? new byte[] { 0, 0, 0, 255 } : new byte[] { 255, 255, 255, 255 }) : new byte[4]);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                zs.Write(raw.ToArray());
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            void Chunk(string type, byte[] data)
            {
                var c = new byte[8 + data.Length];
                System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(c, data.Length);
                System.Text.Encoding.ASCII.GetBytes(type).CopyTo(c, 4);
                data.CopyTo(c, 8);
                uint crc = 0xFFFFFFFF;
                for (int i = 4; i < c.Length; i++)
                {
                    crc ^= c[i];
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
                png.Write(c);
                var t = new byte[4];
                System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(t, ~crc);
                png.Write(t);
            }
            Chunk("IHDR", new byte[] { 0, 0, 0, 16, 0, 0, 0, 16, 8, 6, 0, 0, 0 });
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }
    }
}
