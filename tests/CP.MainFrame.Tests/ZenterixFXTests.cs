using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;
using ZenterixFX.Dispatcher;
using ZenterixFX.NetService.Net;

namespace CP.MainFrame.Tests
{
    public class ZenterixFXTests
    {
        private class Posted { }
        private class Other { }

        [Fact]
        public async Task PostMessage_FromPoolThread_ReachesOnlyHandlersOfItsTypeName()
        {
            var got = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            bool otherCalled = false;
            UIDispatcher.Instance.Register(typeof(Posted).ToString(), msg => got.TrySetResult(msg), null);
            UIDispatcher.Instance.Register(typeof(Other).ToString(), msg => otherCalled = true);
            UIDispatcher.Instance.Register(nameof(Posted), msg => otherCalled = true);

            var posted = new Posted();
            await Task.Run(() => UIDispatcher.Instance.PostMessage(posted));

            Assert.Same(posted, await got.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.False(otherCalled);
        }

        [Fact]
        public async Task Req_WithoutBackend_FailsPromptly()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ZenterixFX.NetService.NetService.Instance.Connect("127.0.0.1", port);

            var rsp = new TaskCompletionSource<TafRsp>();
            ZenterixFX.NetService.NetService.Instance.Req(new TafReq
            {
                reqPack = new Wup.UniPacket { ServantName = "cloudgameui", FuncName = "getCloudGameBanner" },
                OnCallRsp = r => rsp.TrySetResult(r)
            });

            Assert.NotEqual(0, (await rsp.Task.WaitAsync(TimeSpan.FromSeconds(3))).iSuccess);
        }
    }
}
