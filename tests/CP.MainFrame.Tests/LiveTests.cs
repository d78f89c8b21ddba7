/*
 * Exercises live-streaming requests and pushes against the backend that ServerFixture runs, with
 * the requests and decoding done the way PlayVM does them. Each test logs in, sends requests
 * through the liveui and commui proxies, then asks the fixture by a text command to send a push
 * and waits for it through OnePush. The push handler goes on the shared MsgServer singleton, so
 * each test removes it in a finally block before it continues. The "backend" collection keeps
 * these tests from running in parallel with the other test classes that share the same singletons.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CP.MainFrame.Remote;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using Xunit;
using ZENTERIX;

namespace CP.MainFrame.Tests
{
    /// <summary>
    /// PlayVM's live requests and pushes, made the way PlayVM makes and decodes them (PlayVM itself needs WPF).
    /// </summary>
    [Collection("backend")]
    public class LiveTests
    {
        private readonly ServerFixture _server;

        public LiveTests(ServerFixture server) => _server = server;

        /// <summary>
        /// Handing the handler out lets the caller unregister that exact delegate later.
        /// TrySetResult keeps the first decoded push and ignores any later ones. Asynchronous
        /// continuations keep the awaiting test from running on the thread that delivers the push.
        /// If no push arrives within 5 seconds, WaitAsync throws TimeoutException and the test
        /// fails.
        /// </summary>
        private static Task<T> OnePush<T>(int id, Func<List<byte>, T> decode, out Action<List<byte>> handler)
        {
            var got = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            handler = bytes => got.TrySetResult(decode(bytes));
            MsgServer.Instance.RegisterPush(id, handler);
            return got.Task.WaitAsync(TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task Live_VerifiedPresenterBeginsAndEnds_SummaryHasThePeakViewers()
        {
            LoginImpl.Instance.Login("presenter");
            var tId = CenterInfo.Instance.UserId();
            // Live only begins for a verified presenter, so the test checks iVerified is 1 first.
            var verify = await liveui.getPresenterVeriInfoAsync(new GetPresenterVeriInfoReq { tId = tId, lPresenterUid = tId.lUid });
            Assert.Equal(1, verify.rsp.iVerified);

            var begin = await liveui.beginLiveAsync(new BeginLiveReq { tId = tId, iBitRate = 8000, iSourceType = 1 });
            Assert.Equal(0, begin.iSuccess);
            Assert.NotEmpty(begin.rsp.sStreamName);

            // 8006 as PlayVM reads it: raw Jce
            var viewers = OnePush(8006, bytes =>
            {
                var rsp = new AttendeeCountNotice();
                // The bytes are read as raw Jce straight into AttendeeCountNotice, with no Wup
                // envelope, unlike the 1400 push below.
                rsp.ReadFrom(new Wup.Jce.JceInputStream(bytes.ToArray()));
                return rsp.iAttendeeCount;
            }, out var onViewers);
            try
            {
                // The handler is already registered here, so a push that comes back quickly still
                // reaches it. The command names the presenter's uid and sets 12345 viewers.
                _server.Command($"viewers {tId.lUid} 12345");
                Assert.Equal(12345, await viewers);
            }
            finally
            {
                MsgServer.Instance.UnRegisterPush(8006, onViewers);
            }

            var end = await liveui.endLiveAsync(new EndLiveReq { tId = tId });
            var summary = await commui.getLiveSummaryAsync(new GetLiveSummaryReq { tId = tId, lLiveId = begin.rsp.lLiveId });
            Assert.Equal(0, end.retCode);
            // 12345 is the only viewer count this live ever had, so it must come back as the peak
            // in the summary for the live id that beginLive returned.
            Assert.Equal(12345, summary.rsp.iPeakViewer);
        }

        [Fact]
        public async Task ChatPush_ReachesThe1400Handler()
        {
            LoginImpl.Instance.Login("chat-presenter");
            var tId = CenterInfo.Instance.UserId();
            // a request with tId binds the link to the user, as PlayVM's live requests do
            await liveui.getPresenterVeriInfoAsync(new GetPresenterVeriInfoReq { tId = tId, lPresenterUid = tId.lUid });

            // 1400 as PlayVM._onMessageNotice reads it
            var msg = OnePush(1400, bytes => Wup.WupHelper.ByteToResp<MessageNotice>(bytes.ToArray()), out var onChat);
            try
            {
                // The nickname and content are sent as separate words of the command and must come
                // back unchanged in the decoded notice.
                _server.Command($"chat {tId.lUid} 观众甲 主播好");
                var notice = await msg;
                Assert.Equal("观众甲", notice.tUserInfo.sNickName);
                Assert.Equal("主播好", notice.sContent);
            }
            finally
            {
                MsgServer.Instance.UnRegisterPush(1400, onChat);
            }
        }
    }
}
