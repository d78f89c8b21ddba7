/*
 * Runs an action only for a signed-in user and shows the modal login window first if needed; the
 * second check sees the outcome of that dialog, so a cancelled login skips the action.
 */
using System;
using System.Windows;
using CP.MsgMgr.Login;

namespace CP.MainFrame.Utility
{
    internal static class LoginStatusChecker
    {
        /// <summary>
        /// 已登录则执行, 否则先弹出登录
        /// </summary>
        public static void CheckAndRun(Window owner, Action action)
        {
            if (!LoginImpl.Instance.IsLogined())
            {
                LoginImpl.Instance.ShowLoginWnd(owner);
            }
            if (LoginImpl.Instance.IsLogined())
            {
                action?.Invoke();
            }
        }
    }
}
