using System;
using System.Threading.Tasks;
using Xunit;
using ZenterixFX.Dispatcher;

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
    }
}
