/*
 * Checks the "My" page view models, which fill in asynchronously after a login rather than during
 * the Login call. Until polls the condition until it holds or the time runs out, without failing
 * itself. The asserts that follow then report the values the view model actually reached.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CP.MainFrame.Module.My.ViewModel;
using CP.MainFrame.Remote;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using Xunit;
using ZENTERIX;

namespace CP.MainFrame.Tests
{
    [Collection("backend")]
    public class MyTests
    {
        /// <summary>
        /// Checks up to 100 times, 100 ms apart, so about 10 seconds at most. On timeout it just
        /// returns, and the caller's asserts fail with the real values.
        /// </summary>
        private static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                await Task.Delay(100);
        }

        [Fact]
        public async Task Login_ShowsTheProfileNick_AndThePlayTime()
        {
            var vm = UserInfoVm.Instance;
            LoginImpl.Instance.Login("alice"); // catalogue.json: nick Alice, 900 s of play time

            await Until(() => vm.Info.sNick == "Alice" && vm.AvailableTimeMinutes == 15);
            Assert.Equal("Alice", vm.Info.sNick);
            // The 900 s of play time is split into 0 hours and 15 minutes.
            Assert.Equal(0, vm.AvailableTimeHour);
            Assert.Equal(15, vm.AvailableTimeMinutes);
        }

        [Fact]
        public async Task Login_ListsTheGamesThisUserStarted()
        {
            var vm = GameHistoriesVM.Instance;
            LoginImpl.Instance.Login("history");
            var tId = CenterInfo.Instance.UserId();
            // Entering and leaving the queue, then starting and stopping a game, leaves a history
            // record on the backend for cg.neonracer.
            await cloudgameui.enterCloudGameQueueAsync(new EnterCloudGameQueueReq { tId = tId, sGameId = "cg.neonracer" });
            await cloudgameui.exitCloudGameQueueAsync(new ExitCloudGameQueueReq { tId = tId, sGameId = "cg.neonracer" });
            var room = (await cloudgameui.startCloudGameAsync(new StartCloudGameReq { tId = tId, sGameId = "cg.neonracer", iSignalProtocol = 1 })).rsp;
            await cloudgameui.stopCloudGameAsync(new StopCloudGameReq { tId = tId, sRoomId = room.sRoomId });

            // Logging in again makes the view model fetch the history that now holds the game.
            LoginImpl.Instance.Login("history");
            // The ?. is there because CloudGameHistories may be null before it loads. A null Count
            // compares as false, so polling goes on.
            await Until(() => vm.CloudGameHistories?.Count > 0);
            Assert.Equal(new[] { "cg.neonracer" }, vm.CloudGameHistories.Select(g => g.sGamePackage));
        }
    }
}
