/*
 * Tests the named-pipe EndPoint against the stubs' PipeClient over one whole cycle. A client
 * connects and sends one message, the endpoint sends two that must arrive in order, disposing the
 * client must raise CloseEvent and clear IsConnected, and after a second Start a new client can
 * connect again.
 */
using System;
using System.Text;
using System.Threading;
using CP.IPC;
using Stubs;
using Xunit;

namespace CP.MainFrame.Tests
{
    public class EndPointTests
    {
        [Fact]
        public void PassesMessagesBothWaysReportsTheCloseAndStartsAgain()
        {
            // A fresh GUID in the pipe name keeps concurrent runs from meeting on the same pipe.
            var name = "test." + Guid.NewGuid().ToString("N");
            var ep = new EndPoint(name);
            var received = new System.Collections.Concurrent.BlockingCollection<string>();
            // A semaphore, not an event, because the connection is awaited twice, once per client,
            // and each release is used up by one Wait.
            var connected = new SemaphoreSlim(0);
            var closed = new ManualResetEventSlim();
            ep.ConnectedEvent += (s, e) => connected.Release();
            ep.ReadDataEvent += (s, e) => received.Add(Encoding.UTF8.GetString(e.Data, 0, e.Len));
            ep.CloseEvent += (s, e) => closed.Set();
            ep.Start();

            using (var client = new PipeClient(name))
            {
                Assert.True(connected.Wait(5000));
                client.Send(Encoding.UTF8.GetBytes("fps"));
                Assert.True(received.TryTake(out var first, 5000));
                Assert.Equal("fps", first);
                Assert.True(ep.IsConnected);

                ep.AsyncSend(Encoding.UTF8.GetBytes("one"));
                ep.AsyncSend(Encoding.UTF8.GetBytes("two"));
                // Two AsyncSend calls in a row must arrive as two separate reads in send order.
                Assert.Equal("one", Encoding.UTF8.GetString(client.Read()));
                Assert.Equal("two", Encoding.UTF8.GetString(client.Read()));
            }

            // Disposing the client closes the pipe. The endpoint must notice, raise CloseEvent and
            // report itself closed.
            Assert.True(closed.Wait(5000));
            Assert.False(ep.IsConnected);
            Assert.True(ep.IsClosed);

            // 再开一局: Start 之后可以再连上
            ep.Start();
            using (new PipeClient(name))
            {
                Assert.True(connected.Wait(5000));
            }
            ep.Close();
        }
    }
}
