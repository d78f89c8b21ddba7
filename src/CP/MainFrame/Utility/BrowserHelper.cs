/*
 * Opens a URL with the system's default handler; UseShellExecute lets a URL be opened as a
 * document instead of being run as a program, and failures are logged instead of thrown.
 */
using System;
using System.Diagnostics;
using ZenterixFX.Log;

namespace CP.MainFrame.Utility
{
    internal static class BrowserHelper
    {
        /// <summary>
        /// 用默认浏览器打开网址
        /// </summary>
        public static void OpenDefaultBrowserUrl(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("open url failed: " + e.Message);
            }
        }
    }
}
