/*
 * Drives the hall's singleton view models (banners, paged game list, search with history,
 * search-result jumps, trial game details) against the shared stub server. Messages are posted
 * through UIDispatcher, and results that arrive asynchronously are polled with SpinWait.SpinUntil.
 * One test installs its own SynchronizationContext to catch what an async void handler throws.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CP.MainFrame.Module.Game;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.Public.Model;
using CP.MsgMgr.Login;
using Xunit;
using ZenterixFX.Dispatcher;

namespace CP.MainFrame.Tests
{
    /// <summary>
    /// The hall's view models against stubs/CloudGameServer (catalogue.json: 4 banners, 8 games at 3 a page,
    /// cg.neonracer a trial game of 1800 s, its full version cg.neonracer.full). Without a UI thread, posted messages run on the poster's thread.
    /// </summary>
    [Collection("backend")]
    public class HallTests
    {
        /// <summary>
        /// xUnit builds this class once per test, so the "hall" login runs before every test.
        /// Asking for the fixture makes sure the backend is up.
        /// </summary>
        public HallTests(ServerFixture server) => LoginImpl.Instance.Login("hall");

        [Fact]
        public void BannerList_KeepsTheFirstThreeBanners()
        {
            BannerVM.Instance.ReqBannerList();

            Assert.True(SpinWait.SpinUntil(() => BannerVM.Instance.vBannerItems.Count > 0, 10000));
            // The catalogue has four banners, and only these first three are expected, in
            // catalogue order.
            Assert.Equal(new[] { "cg.starfall", "cg.neonracer.full", "cg.farmtales" }, BannerVM.Instance.vBannerItems.Select(b => b.sGameId));
            Assert.EndsWith("/img/banner-starfall-bg", BannerVM.Instance.vBannerItems[0].sBgPic);
        }

        [Fact]
        public void GameList_CollectsAllPages()
        {
            GameListVM.Instance.ReqGameList((int)CloudGameStatus.None);

            // Eight games at 3 a page take three requests (3 + 3 + 2), so a count of 8 means every
            // page was fetched.
            Assert.True(SpinWait.SpinUntil(() => GameListVM.Instance.vGameItems.Count == 8, 10000));
            // Eight distinct ids show that no page was added twice.
            Assert.Equal(8, GameListVM.Instance.vGameItems.Select(g => g.sGameId).Distinct().Count());
        }

        [Fact]
        public void Search_FillsResultsAndHistory()
        {
            var vm = SearchVM.Instance;
            UIDispatcher.Instance.PostMessage(new SearchGame { sKey = "赛车" });

            // The posted message runs on this thread, so the history is already updated when
            // PostMessage returns. Only the results need polling.
            Assert.Equal("赛车", vm.HistoryGameLst[0].SearchKey);
            Assert.True(SpinWait.SpinUntil(() => vm.SearchGameLst.Any(g => g.sGameID == "cg.neonracer"), 10000));
        }

        [Fact]
        public void Search_JumpsToTheResultPageWithTheNewSearchesResultState()
        {
            var vm = SearchVM.Instance;
            var jumps = new BlockingCollection<(string key, bool hasResult)>();
            // Each jump is recorded with the history head at that moment, which is the key of the
            // search that caused it.
            UIDispatcher.Instance.Register(typeof(JumpToSearchPage).ToString(), o => jumps.Add((vm.HistoryGameLst[0].SearchKey, ((JumpToSearchPage)o).HasResult)));
            bool HasResult(string key)
            {
                UIDispatcher.Instance.PostMessage(new SearchGame { sKey = key });
                // Jumps left over from other searches are skipped until one for this key arrives.
                // If none comes within 10 s of the last take, the test times out.
                while (jumps.TryTake(out var jump, 10000))
                    if (jump.key == key) return jump.hasResult;
                throw new TimeoutException(key);
            }

            Assert.False(HasResult("没有这个游戏"));
            // The unknown key must first empty the result list, so the true that follows comes
            // from the second search.
            Assert.True(SpinWait.SpinUntil(() => !vm.SearchGameLst.Any(), 10000));
            Assert.True(HasResult("赛车"));
        }

        [Fact]
        public void ClickSearchItem_ForAGameTheBackendDoesNotKnow_ThrowsNothingOntoTheUiThread()
        {
            var ui = new UiContext();
            var outer = SynchronizationContext.Current;
            // The context is installed only around Execute, so the async void handler captures it
            // when it starts, and the outer context is restored afterwards.
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                SearchVM.Instance.ClickSearchItem.Execute(new SearchVM.GameInfo { sGameID = "cg.nosuchgame" });
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(outer);
            }

            // Done is set once every operation started on the context has completed. Thrown stays
            // null unless a callback posted to it threw.
            Assert.True(ui.Done.Wait(10000));
            Assert.Null(ui.Thrown);
        }

        /// <summary>
        /// Stands for the UI thread's context: an async void method started on it counts itself in and out, and
        /// posts here what it throws.
        /// </summary>
        private class UiContext : SynchronizationContext
        {
            private int _running;
            public Exception Thrown;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            /// <summary>
            /// Runs the callback on the posting thread and stores the exception instead of letting
            /// it escape, so an async void's throw is caught here.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                try { d(state); }
                catch (Exception e) { Thrown = e; }
            }

            /// <summary>
            /// Async void methods report their start and end to the SynchronizationContext they
            /// capture, which keeps this count.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref _running);

            public override void OperationCompleted()
            {
                // Only the decrement that brings the count back to zero sets Done.
                if (Interlocked.Decrement(ref _running) == 0) Done.Set();
            }
        }

        [Fact]
        public void Search_WithAnEmptyKey_DoesNotSearch()
        {
            var history = SearchVM.Instance.HistoryGameLst;

            // The alert it shows instead needs WPF, which is not here: the handler logs that.
            UIDispatcher.Instance.PostMessage(new SearchGame { sKey = "" });

            // Compares by reference with the history list taken before the empty-key post.
            Assert.Same(history, SearchVM.Instance.HistoryGameLst);
        }

        [Fact]
        public async Task InitCurInfo_ForATrialGame_TakesTheRemainingTimeAndTheFullVersionFromTheDetailPage()
        {
            var vm = GameListVM.Instance;
            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            UIDispatcher.Instance.PostMessage(new InitCurInfo
            {
                info = new GameInfo { eSourceFrom = SourceFrom.GameList, tShowInfo = new GameShowInfo { sGameId = "cg.neonracer", iTrialType = 1 } },
                cb = o => done.TrySetResult(o),
            });
            // The callback passed in cb completes this source, and the test waits at most 10 s for
            // it.
            await done.Task.WaitAsync(System.TimeSpan.FromSeconds(10));

            // 1800 s is cg.neonracer's trial time in the catalogue, read both as the remaining
            // time and as the trial info.
            Assert.Equal(1800, vm.iRemainSec);
            Assert.Equal(1800, vm._currGameInfo.tTrialInfo.iTrialTime);
            var full = vm._currGameInfo.tTrialInfo.zGameInfo.tShowInfo;
            // The full version is expected with its own name, the id cg.neonracer.full, and trial
            // type 0.
            Assert.Equal(("霓虹赛车", "cg.neonracer.full", 0), (full.sGame, full.sGameId, full.iTrialType));
        }
    }
}
