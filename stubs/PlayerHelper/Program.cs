// Stands in for the video player process (huyaplayerhelper.exe) that PlayVM.StartPlayer launches: joins the pipe, reports the stream pulled, fps and video rectangle, and logs the client's commands. It renders no video.
using System;
using System.Linq;
using System.Threading;
using CP.IPC;
using CP.IPC.Protocol;
using Stubs;
using Wup.Jce;

namespace PlayerHelper
{
    internal static class Program
    {
        private const int AspectFit = 2; // ResolutionType.YCMEDIA_VIDEORATIOMODE_ASPECT_FIT

        private static PipeClient _pipe;
        private static GameProcessArgs _args;

        private static int Main(string[] argv)
        {
            var arg = argv.FirstOrDefault(a => a.StartsWith("--arg="));
            _args = arg == null ? null : JceSerialize.FromString<GameProcessArgs>(arg.Substring("--arg=".Length));
            if (_args == null || string.IsNullOrEmpty(_args.pipeName))
            {
                Console.Error.WriteLine("usage: huyaplayerhelper --arg=<GameProcessArgs, Jce in base64>");
                return 1;
            }

            using (_pipe = new PipeClient(_args.pipeName))
            {
                Console.WriteLine($"joined pipe {_args.pipeName}, room '{_args.RoomId}'");
                SendVideoRect(_args.ResType, _args.ratio);
                // 没有房间就拉不到流
                Send(ProtocolID.PlayEventNotice, new PlayEventNotice { PlayEvent = string.IsNullOrEmpty(_args.RoomId) ? 1 : 0 });
                using (new Timer(_ => Send(ProtocolID.UpdateFPS, new UpdateFPSPacket { fps = 60 }), null, 0, 1000))
                {
                    byte[] msg;
                    while ((msg = _pipe.Read()) != null)
                    {
                        OnMessage(JceSerialize.FromBytes<ProtocolPacket>(msg));
                    }
                }
            }

            Console.WriteLine("pipe closed");
            return 0;
        }

        private static void OnMessage(ProtocolPacket pp)
        {
            if (pp == null) return;
            var body = pp.streamPacket;
            switch ((ProtocolID)pp.cmd)
            {
                case ProtocolID.UpdateResolutionType:
                    var rt = JceSerialize.FromBytes<UpdateResolutionType>(body);
                    if (rt == null) return;
                    Console.WriteLine($"resolution type {rt.type}, ratio {rt.ratio}");
                    SendVideoRect(rt.type, rt.ratio);
                    break;
                case ProtocolID.StartLiveStreamReq:
                    var live = JceSerialize.FromBytes<StartLiveStreamReq>(body);
                    Console.WriteLine($"start live stream '{live?.sStreamName}', live id {live?.lLiveId}");
                    break;
                case ProtocolID.EndLiveStreamReq:
                    Console.WriteLine("end live stream");
                    break;
                case ProtocolID.SetMicphoneStatus:
                    var mic = JceSerialize.FromBytes<SetMicphoneStatus>(body);
                    Console.WriteLine($"microphone {(mic?.bIsOpen == true ? "on" : "off")}");
                    break;
                case ProtocolID.BitrateChanged:
                    var br = JceSerialize.FromBytes<BitrateChanged>(body);
                    Console.WriteLine($"bitrate {br?.iBitrate}");
                    break;
                default:
                    Console.WriteLine($"command {pp.cmd} ignored");
                    break;
            }
        }

        // 视频在窗口中的位置(像素): 铺满, 或按比例居中
        private static void SendVideoRect(int resType, double ratio)
        {
            double scale = _args.Scale > 0 ? _args.Scale : 1;
            double w = _args.width * scale, h = _args.height * scale;
            double vw = w, vh = h;
            if (resType == AspectFit && ratio > 0 && h > 0)
            {
                if (w / h > ratio) vw = h * ratio;
                else vh = w / ratio;
            }

            Send(ProtocolID.VideoSizeChanged, new VideoSizeChanged
            {
                left = (uint)((w - vw) / 2),
                top = (uint)((h - vh) / 2),
                width = (uint)vw,
                height = (uint)vh
            });
        }

        private static void Send(ProtocolID id, JceStruct body)
        {
            try
            {
                _pipe.Send(JceSerialize.ToBytes(new ProtocolPacket { cmd = (int)id, streamPacket = JceSerialize.ToBytes(body) }));
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
            {
                // 管道已断开, 读循环随即结束
            }
        }
    }
}
