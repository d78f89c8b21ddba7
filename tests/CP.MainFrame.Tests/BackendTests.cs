using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CP.MainFrame.Remote;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using Xunit;
using ZENTERIX;
using ZenterixFX.NetService.Net;

namespace CP.MainFrame.Tests
{
    /// <summary>
    /// Runs stubs/CloudGameServer on free loopback ports and points the client's one MsgServer link at it.
    /// MsgServer and NetService are per process, so every test that needs the backend joins this collection.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly int TafPort = FreePort(), WsPort = FreePort(), HttpPort = FreePort();
        private Process _server;

        public ServerFixture()
        {
            Start();
            string config = Path.Combine(Path.GetTempPath(), $"appconfig.{TafPort}.json");
            File.WriteAllText(config, $"{{\"server_host\":\"127.0.0.1\",\"server_port\":{TafPort}}}");
            MsgServer.LoadConfig(config);
            File.Delete(config);
            MsgServer.Instance.Start();
            WaitUntilUp();
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Start()
        {
            // tests/CP.MainFrame.Tests/bin/<configuration>/<tfm>/ -> stubs/CloudGameServer/bin/<configuration>/net10.0/
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            string dll = Path.Combine(dir.Parent.Parent.Parent.Parent.Parent.FullName, "stubs", "CloudGameServer", "bin", dir.Parent.Name, "net10.0", "CloudGameServer.dll");
            var listening = new ManualResetEventSlim();
            _server = new Process
            {
                StartInfo = new ProcessStartInfo("dotnet", $"\"{dll}\" --taf-port {TafPort} --ws-port {WsPort} --http-port {HttpPort} --machines 1")
                    { RedirectStandardOutput = true, RedirectStandardInput = true },
            };
            _server.OutputDataReceived += (s, e) => { if (e.Data?.Contains("listening") == true) listening.Set(); };
            _server.Start();
            _server.BeginOutputReadLine();
            Assert.True(listening.Wait(TimeSpan.FromSeconds(20)), "CloudGameServer did not start");
        }

        public void Stop()
        {
            _server.Kill();
            _server.WaitForExit();
        }

        /// <summary>Waits for the link, which reconnects every 2 s.</summary>
        public void WaitUntilUp()
        {
            for (int i = 0; i < 50; i++)
            {
                var r = cloudgameui.getHotSearchCloudGame(new GetHotSearchCloudGameReq(), new TafReq { lTimeoutTime = 1000 }).Result;
                if (r.iSuccess == 0) return;
                Thread.Sleep(200);
            }
            Assert.Fail("no link to CloudGameServer");
        }

        public void Dispose() => Stop();
    }

    [CollectionDefinition("backend")]
    public class BackendCollection : ICollectionFixture<ServerFixture>
    {
    }

    [Collection("backend")]
    public class BackendTests
    {
        private readonly ServerFixture _server;

        public BackendTests(ServerFixture server) => _server = server;

        private static UserId As(string account)
        {
            LoginImpl.Instance.Login(account);
            return CenterInfo.Instance.UserId();
        }

        [Fact]
        public async Task GameList_HasMoreThanOnePage()
        {
            var tId = As("list");
            var first = await cloudgameui.getCloudGameInfoAsync(new GetCloudGameBaseInfoReq { tId = tId, iPage = 0 });
            var second = await cloudgameui.getCloudGameInfoAsync(new GetCloudGameBaseInfoReq { tId = tId, iPage = 1 });

            Assert.Equal(1, first.rsp.iHasMore);
            Assert.NotEmpty(second.rsp.vCloudGame);
            Assert.DoesNotContain(second.rsp.vCloudGame, g => first.rsp.vCloudGame.Any(f => f.sGamePackage == g.sGamePackage));
        }

        [Fact]
        public async Task Search_FindsByKeyword_AndNothingForAnUnknownOne()
        {
            var tId = As("search");
            var found = await cloudgameui.searchCloudGameInfo(new SearchCloudGameReq { tId = tId, sKeyword = "赛车" });
            var none = await cloudgameui.searchCloudGameInfo(new SearchCloudGameReq { tId = tId, sKeyword = "没有这个游戏" });

            Assert.Contains(found.rsp.vGameInfo, i => i.tGameInfo.sGamePackage == "cg.neonracer");
            Assert.Empty(none.rsp.vGameInfo);
        }

        [Fact]
        public async Task Queue_SecondUserWaits_AndIsPushedTheMachineWhenTheFirstLeaves()
        {
            var pushed = new TaskCompletionSource<CloudGameQueuePushInfo>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action<List<byte>> onPush = bytes =>
                pushed.TrySetResult(Wup.WupHelper.ByteToResp<CloudGameQueueNotice>(bytes.ToArray()).tCloudGameQueuePushInfo);
            MsgServer.Instance.RegisterPush(1032002, onPush);
            try
            {
                var a = As("queue-a");
                var enterA = await cloudgameui.enterCloudGameQueueAsync(new EnterCloudGameQueueReq { tId = a, sGameId = "cg.starfall" });
                var b = As("queue-b");
                var enterB = await cloudgameui.enterCloudGameQueueAsync(new EnterCloudGameQueueReq { tId = b, sGameId = "cg.starfall" });
                Assert.Equal((int)GameQueueState.Normal, enterA.rsp.iStatus);
                Assert.Equal((int)GameQueueState.InQueue, enterB.rsp.iStatus);
                Assert.Equal(1, enterB.rsp.iRank);

                // As GameInst does after Normal: leave the queue, start on the granted machine, later stop.
                await cloudgameui.exitCloudGameQueueAsync(new ExitCloudGameQueueReq { tId = a, sGameId = "cg.starfall" });
                var start = await cloudgameui.startCloudGameAsync(new StartCloudGameReq { tId = a, sGameId = "cg.starfall", iSignalProtocol = 1 });
                Assert.Equal(0, start.retCode);
                await cloudgameui.stopCloudGameAsync(new StopCloudGameReq { tId = a, sRoomId = start.rsp.sRoomId });

                var info = await pushed.Task.WaitAsync(TimeSpan.FromSeconds(5));
                Assert.Equal(b.lUid, info.lUid);
                Assert.Equal((int)GameQueueState.Normal, info.iStatus);
                Assert.Equal(b.sZenteRixUA, info.sZenteRixUA);
                await cloudgameui.stopCloudGameAsync(new StopCloudGameReq { tId = b });
            }
            finally
            {
                MsgServer.Instance.UnRegisterPush(1032002, onPush);
            }
        }

        [Fact]
        public async Task Request_WhileTheBackendIsDown_Fails()
        {
            _server.Stop();
            try
            {
                var r = await cloudgameui.getHotSearchCloudGame(new GetHotSearchCloudGameReq { tId = As("down") }, new TafReq { lTimeoutTime = 2000 });
                Assert.NotEqual(0, r.iSuccess);
            }
            finally
            {
                _server.Start();
                _server.WaitUntilUp();
            }
        }
    }
}
