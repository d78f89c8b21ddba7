/*
 * Starts the application. It installs the dispatcher as the synchronization context and starts the
 * message server from appconfig.json next to the executable. It then sets up the web view manager
 * and opens the main window, and posts two messages once the window's content has rendered. On
 * exit the message server is told that the app has ended, and unhandled UI exceptions are logged
 * and marked handled.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using CP.MainFrame.Module.Public.Model;
using CP.MsgMgr;
using CP.MsgMgr.Model;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;

namespace CP.MainFrame
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher));
            // This must follow the line above, since it reads SynchronizationContext.Current.
            DispatcherHelper.Init(SynchronizationContext.Current);

            MsgServer.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appconfig.json"));
            MsgServer.Instance.Start();
            CenterInfo.Instance.InitGuid();
            try
            {
                // A failure here is only logged, so the window still opens.
                CefWebViewManager.Instance.Initialize();
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception("start web view proxy failed: " + ex.Message);
            }

            var wnd = new MainWindow();
            MainWindow = wnd;
            wnd.ContentRendered += (s, args) =>
            {
                ThDispatcher.Current.PostMessage(new GuidInited());
                ThDispatcher.Current.PostMessage(new ReportModuleInited());
            };
            wnd.Show();
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            MsgServer.Instance.AppEnd();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logging.Impl.Exception("unhandled: " + e.Exception.Message, e.Exception);
            // Marking it handled keeps the application running after the exception.
            e.Handled = true;
        }
    }
}
