// Stands in for the browser process (cef\ZenterixCefProxy.exe) that CefWebViewManager launches: joins the pipe and opens each CreateBrowser URL in the default browser.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Stubs;
using Wup.Jce;

namespace CefProxy
{
    internal static class Program
    {
        private const int CreateBrowser = 1; // CefWebViewManager.WebMgrProtocolID.eWebMgrProtocolID_CreateBrowser

        private static int Main(string[] argv)
        {
            var arg = argv.FirstOrDefault(a => a.StartsWith("--pipe_channel="));
            if (arg == null)
            {
                Console.Error.WriteLine("usage: ZenterixCefProxy --pipe_channel=<pipe name>");
                return 1;
            }

            using (var pipe = new PipeClient(arg.Substring("--pipe_channel=".Length)))
            {
                byte[] msg;
                while ((msg = pipe.Read()) != null)
                {
                    var packet = new CefProxyPacket();
                    try
                    {
                        packet.ReadFrom(new JceInputStream(msg));
                    }
                    catch (JceDecodeException)
                    {
                        continue;
                    }

                    if (packet.id != CreateBrowser || packet.body == null)
                    {
                        Console.WriteLine($"packet {packet.id} ignored");
                        continue;
                    }

                    var url = Encoding.UTF8.GetString(packet.body.ToArray());
                    Console.WriteLine("open " + url);
                    try
                    {
                        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                    }
                }
            }

            return 0;
        }
    }
}
