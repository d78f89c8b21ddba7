/*
 * Drives one full cloud-game session against the shared stub server: enter and leave the queue,
 * start a room, connect a Channel over WebSocket, log in, make a hello round trip, and send encode
 * params. The AVREADY push must come exactly once, even when the encode params are sent a second
 * time. Offline tests check the GOP value that CreateAVCodec takes from the dynamic config, and
 * check that StateMachine refuses forbidden switches, also when two threads switch at the same
 * moment.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CP.MainFrame.Module.Game;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Remote;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using Xunit;
using ZENTERIX;

namespace CP.MainFrame.Tests
{
    [Collection("backend")]
    public class GameSessionTests
    {
        /// <summary>
        /// Caps every awaited step at 10 s, so a missing reply fails the test instead of hanging
        /// it.
        /// </summary>
        private static Task<T> Await<T>(TaskCompletionSource<T> tcs) => tcs.Task.WaitAsync(TimeSpan.FromSeconds(10));

        [Fact]
        public async Task Channel_LogsIn_SaysHello_AndGetsTheStreamReadyPushOnceAfterTheFirstEncodeParams()
        {
            LoginImpl.Instance.Login("channel");
            var tId = CenterInfo.Instance.UserId();
            // Entering and then leaving the queue before starting follows the order used in the
            // backend queue test.
            await cloudgameui.enterCloudGameQueueAsync(new EnterCloudGameQueueReq { tId = tId, sGameId = "cg.starfall" });
            await cloudgameui.exitCloudGameQueueAsync(new ExitCloudGameQueueReq { tId = tId, sGameId = "cg.starfall" });
            var room = (await cloudgameui.startCloudGameAsync(new StartCloudGameReq { tId = tId, sGameId = "cg.starfall", iSignalProtocol = 1 })).rsp;
            var channel = new Channel();
            try
            {
                var connected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var login = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var hello = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
                var codec = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
                var ready = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                channel.ConnectedEvent += () => connected.TrySetResult(true);
                int readyCount = 0;
                // Counts every AVREADY push. The completion source only keeps the first, so the
                // count is what shows a duplicate.
                channel.AddProtocolPush(ProtocolId.PROTOCOL_NOTIFY_AVREADY, bytes => { Interlocked.Increment(ref readyCount); ready.TrySetResult(true); });

                // The WebSocket address comes from the room that startCloudGameAsync returned.
                channel.Connect($"ws://{room.sServerIP}:{room.iServerPort}");
                await Await(connected);
                // The login reply is awaited before any protocol pack is sent.
                channel.SendCommand("userlogin", "", new UserLogin { sRoomId = room.sRoomId }, "userlogin", p => login.TrySetResult(true));
                await Await(login);
                channel.SendProtocolPack(ProtocolId.PROTOCOL_COMMAND_REQUEST, ProtocolId.PROTOCOL_COMMAND_REQUEST_RES,
                    new ClientHelloRequest { Content = 666 }, bytes => hello.TrySetResult(JceSerialize.FromBytes<ClientHelloRequest>(bytes).Content));
                // The server must echo the hello content: 666 sent, 666 read back from the reply.
                Assert.Equal(666, await Await(hello));
                channel.SendProtocolPack(ProtocolId.PROTOCOL_ENCODE_PARAMS, ProtocolId.PROTOCOL_ENCODE_PARAMS_RES,
                    StreamEncodeHelper.CreateAVCodec(), bytes => codec.TrySetResult(JceSerialize.FromBytes<ChangeAvCodeRes>(bytes).rs));

                // The encode-params reply must carry rs 0, and the first AVREADY must follow it.
                Assert.Equal(0, await Await(codec));
                Assert.True(await Await(ready));

                // A bitrate change sends the encode params again: no second AVREADY, which would restart the player.
                var codec2 = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
                var hello2 = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
                channel.SendProtocolPack(ProtocolId.PROTOCOL_ENCODE_PARAMS, ProtocolId.PROTOCOL_ENCODE_PARAMS_RES,
                    StreamEncodeHelper.CreateAVCodec(), bytes => codec2.TrySetResult(JceSerialize.FromBytes<ChangeAvCodeRes>(bytes).rs));
                Assert.Equal(0, await Await(codec2));
                // Waiting for this second hello round trip gives any stray AVREADY sent after
                // codec2 a chance to arrive before readyCount is read.
                channel.SendProtocolPack(ProtocolId.PROTOCOL_COMMAND_REQUEST, ProtocolId.PROTOCOL_COMMAND_REQUEST_RES,
                    new ClientHelloRequest { Content = 667 }, bytes => hello2.TrySetResult(JceSerialize.FromBytes<ClientHelloRequest>(bytes).Content));
                Assert.Equal(667, await Await(hello2));
                Assert.Equal(1, readyCount);
            }
            finally
            {
                // Runs even when an assert fails, so the room is stopped and the single machine is
                // not left taken for other tests.
                channel.Disconnect();
                await cloudgameui.stopCloudGameAsync(new StopCloudGameReq { tId = tId, sRoomId = room.sRoomId });
            }
        }

        [Fact]
        public void CreateAVCodec_TakesTheGopFlagFromTheDynamicConfig()
        {
            // Expects video_gop to be int.MaxValue under the dynamic config the tests run with.
            Assert.Equal(int.MaxValue, StreamEncodeHelper.CreateAVCodec().video_gop);
        }

        [Fact]
        public void StateMachine_RefusesAForbiddenSwitch()
        {
            // From a fresh machine, a switch to Connecting must be refused and leave the state
            // unchanged, so the switch to Queueing that follows still succeeds.
            var sm = new StateMachine();
            Assert.False(sm.SwitchState(GameState.Connecting));
            Assert.True(sm.SwitchState(GameState.Queueing));
            Assert.True(sm.IsCurrentState(GameState.Queueing));
        }

        [Fact]
        public void StateMachine_TwoSwitchesAtOnceNeverTakeAForbiddenStep()
        {
            // From Ready both Queueing and Starting are allowed, Queueing -> Starting is too, Starting -> Queueing is not:
            // whichever switch runs first, the machine must end in Starting.
            for (int i = 0; i < 1000; i++)
            {
                // Each of the 1000 runs gets a new machine, first moved to Ready.
                var sm = new StateMachine();
                sm.SwitchState(GameState.Ready);
                // The barrier releases both threads together, so over many runs either switch can
                // come first. Only Ready -> Queueing -> Starting or Ready -> Starting with
                // Queueing refused ends in Starting.
                using var start = new Barrier(2);
                var queueing = new Thread(() => { start.SignalAndWait(); sm.SwitchState(GameState.Queueing); });
                queueing.Start();
                start.SignalAndWait();
                sm.SwitchState(GameState.Starting);
                queueing.Join();
                Assert.True(sm.IsCurrentState(GameState.Starting), $"run {i} ended in a forbidden Starting -> Queueing");
            }
        }
    }
}
