// Stand-in for the feedback HTTP service (the client reaches it as its HTTP proxy) and for the picture host behind the catalogue's "/img/..." paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace CloudGameServer
{
    public class Feedback
    {
        private readonly object _lock = new();
        private readonly HashSet<string> _ids = new();
        private int _seq;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "CloudGameServer", "feedback");

        public async Task Serve(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value ?? "";
            if (path.StartsWith("/img/"))
            {
                Backend.Log($"http {ctx.Request.Method} {path} -> image");
                ctx.Response.ContentType = "image/bmp";
                await ctx.Response.Body.WriteAsync(Bmp(path[5..]));
                return;
            }
            object answer = path switch
            {
                "/addFeedBack" => Add(ctx.Request.Query),
                "/uploadLog" => Upload(ctx.Request.Query["fbId"], await new StreamReader(ctx.Request.Body).ReadToEndAsync()),
                _ => null,
            };
            string json = answer == null ? null : JsonSerializer.Serialize(answer, Json);
            Backend.Log($"http {ctx.Request.Method} {path} -> {json ?? "404"}");
            if (answer == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(json);
        }

        private static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private object Add(IQueryCollection q)
        {
            string why = string.IsNullOrEmpty(q["fbType"]) ? "请选择反馈类型"
                : string.IsNullOrEmpty(q["fbDetails"]) ? "请填写反馈内容"
                : !long.TryParse(q["uid"], out long uid) || uid == 0 ? "您还没有登录，请登录！"
                : null;
            if (why != null)
                return new { result = 0, description = why, serverTime = Now, status = 1 };
            string id;
            lock (_lock)
                _ids.Add(id = $"fb{Now}{++_seq}");
            return new
            {
                result = 1, fbId = id, description = "", isRequireLog = "1", fbQRcodeUrl = "",
                logBeginTime = Now - 86400, logEndTime = Now, serverTime = Now, maxFileSize = 10 << 20, status = 0,
            };
        }

        private object Upload(string fbId, string log)
        {
            lock (_lock)
            {
                if (fbId == null || !_ids.Contains(fbId))
                    return new { result = 0, description = "没有这条反馈", serverTime = Now, status = 1 };
            }
            Directory.CreateDirectory(_dir);
            string file = Path.Combine(_dir, fbId + ".log");
            File.AppendAllText(file, log);
            return new { result = 1, fbId, file };
        }

        /// <summary>A 256x144 BMP in one colour taken from the name.</summary>
        private static byte[] Bmp(string name)
        {
            const int w = 256, h = 144;
            var rgb = MD5.HashData(Encoding.UTF8.GetBytes(name));
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write((byte)'B');
            bw.Write((byte)'M');
            bw.Write(54 + w * h * 3);
            bw.Write(0);
            bw.Write(54);
            bw.Write(40);
            bw.Write(w);
            bw.Write(h);
            bw.Write((short)1);
            bw.Write((short)24);
            bw.Write(0);
            bw.Write(w * h * 3);
            bw.Write(new byte[16]);
            for (int i = 0; i < w * h; i++)
                bw.Write(new[] { rgb[2], rgb[1], rgb[0] });
            return ms.ToArray();
        }
    }
}
