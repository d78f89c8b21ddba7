/*
 * Checks that a UserLogout message posted through UIDispatcher from a thread-pool thread reaches
 * the handlers that InitHandlers sets up and logs out the current user.
 */
using System;
using System.Threading;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using Xunit;
using ZenterixFX.Dispatcher;

namespace CP.MainFrame.Tests
{
    [Collection("backend")]
    public class UiHandlerTests
    {
        [Fact]
        public void UserLogout_PostedFromAnyThread_SignsTheUserOut()
        {
            new UiHandler().InitHandlers();
            LoginImpl.Instance.Login("uihandler-logout");
            var loggedOut = new ManualResetEventSlim();
            // The handler is attached before the message is posted so the logout event cannot be
            // missed. The wait below gives up after 5 seconds.
            LoginImpl.Instance.EventLogout += uid => loggedOut.Set();

            ThreadPool.QueueUserWorkItem(_ => UIDispatcher.Instance.PostMessage(new UserLogout()));

            Assert.True(loggedOut.Wait(TimeSpan.FromSeconds(5)));
            Assert.False(CenterInfo.Instance.UserInfo.bLogined);
        }
    }
}
