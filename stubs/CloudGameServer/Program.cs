// Stand-in for the cloud-game backend, the cloud machine's proxy and the feedback server: reads the options, starts the listeners, runs console commands.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CloudGameServer
{
    public class Options
    {
        public string Host = "127.0.0.1", Data = Path.Combine(AppContext.BaseDirectory, "catalogue.json");
        public int TafPort = 18800, WsPort = 18801, HttpPort = 18802, Machines = 2;

        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--host": o.Host = v; break;
                    case "--taf-port": o.TafPort = int.Parse(v); break;
                    case "--ws-port": o.WsPort = int.Parse(v); break;
                    case "--http-port": o.HttpPort = int.Parse(v); break;
                    case "--machines": o.Machines = int.Parse(v); break;
                    case "--data": o.Data = v; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return o;
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var opt = Options.Parse(args);
            var ip = IPAddress.TryParse(opt.Host, out var a) ? a : Dns.GetHostAddresses(opt.Host).First();
            var cat = Catalogue.Load(opt.Data, $"http://{opt.Host}:{opt.HttpPort}");
            var taf = new TafServer();
            var backend = taf.Backend = new Backend(cat, opt, taf);
            var proxy = new Proxy(backend, opt);
            var feedback = new Feedback();

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(ip, opt.WsPort);
                k.Listen(ip, opt.HttpPort);
            });
            var app = builder.Build();
            app.UseWebSockets();
            app.Run(ctx => ctx.Connection.LocalPort == opt.WsPort ? proxy.Serve(ctx) : feedback.Serve(ctx));
            await app.StartAsync();
            taf.Start(ip, opt.TafPort);
            Backend.Log($"listening on {opt.Host}: taf {opt.TafPort}, ws {opt.WsPort}, http {opt.HttpPort}; {opt.Machines} machine(s); {cat.games.Count} games from {opt.Data}");
            Backend.Log(Backend.Help);

            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    if (line.Trim() != "") backend.Command(line.Trim());
            }) { IsBackground = true }.Start();
            await app.WaitForShutdownAsync();
        }
    }
}
