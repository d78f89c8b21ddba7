/*
 * Builds and shows a modal alert from any thread. A Builder gathers the title, button texts, owner
 * and three callbacks into one request. Builder.Show wraps the callbacks into the request's result
 * action and hands the request to the static Show, which queues the dialog on the UI thread and
 * returns at once. After the dialog closes, its result is routed to the matching callback on the
 * UI thread.
 */
using System;
using System.Windows;
using CP.MainFrame.Module.Public;
using CP.MainFrame.Module.Public.Model;
using ZenterixFX.Dispatcher;

namespace CP.MainFrame.Utility
{
    /// <summary>
    /// 通用提示弹窗, 可在任意线程调用
    /// </summary>
    internal static class AlertPopupHelper
    {
        public class Builder
        {
            /// <summary>
            /// Title and OK text have defaults when the chain leaves them unset; the request object
            /// is reused, so calling Show twice on one builder shows the same settings twice.
            /// </summary>
            private readonly ShowAlertPopupReq _req = new ShowAlertPopupReq { Title = "提示", OkName = "确定" };
            private Action _onOk;
            private Action _onCancel;
            private Action _onClose;

            public Builder(AlertType type, string cancelName)
            {
                _req.Type = type;
                _req.CancelName = cancelName;
            }

            public Builder Title(string title)
            {
                _req.Title = title;
                return this;
            }

            public Builder Content(string content)
            {
                _req.Content = content;
                return this;
            }

            public Builder Ok(string name)
            {
                _req.OkName = name;
                return this;
            }

            public Builder Cancel(string name)
            {
                _req.CancelName = name;
                return this;
            }

            public Builder OnOk(Action act)
            {
                _onOk = act;
                return this;
            }

            public Builder OnCancel(Action act)
            {
                _onCancel = act;
                return this;
            }

            public Builder OnClose(Action act)
            {
                _onClose = act;
                return this;
            }

            public Builder ParentWnd(Window wnd)
            {
                _req.ParentWnd = wnd;
                return this;
            }

            public void Show()
            {
                // Any result other than Ok or Cancel, such as closing the window, runs the close
                // callback; callbacks that were never set are skipped.
                _req.Act = rsp =>
                {
                    switch (rsp.Result)
                    {
                        case AlertResult.Ok: _onOk?.Invoke(); break;
                        case AlertResult.Cancel: _onCancel?.Invoke(); break;
                        default: _onClose?.Invoke(); break;
                    }
                };
                AlertPopupHelper.Show(_req);
            }
        }

        /// <summary>
        /// Each of these properties returns a new builder; Raw and Ok are set up identically with
        /// no cancel text, while Warning presets its cancel text.
        /// </summary>
        public static Builder Raw => new Builder(AlertType.Information, null);

        public static Builder Ok => new Builder(AlertType.Information, null);

        public static Builder Warning => new Builder(AlertType.Warning, "取消");

        /// <summary>
        /// 在UI线程弹出AlertPopup, 关闭后以结果回调
        /// </summary>
        public static void Show(ShowAlertPopupReq req)
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                // Without an explicit parent, the application's main window owns the dialog;
                // ShowDialog blocks this UI callback until the user closes it, and only then is
                // the result reported.
                var dlg = new AlertPopup
                {
                    DataContext = req,
                    Owner = req.ParentWnd ?? Application.Current.MainWindow,
                };
                dlg.ShowDialog();
                req.Act?.Invoke(new ShowAlertPopupRsp { Result = dlg.Result });
            });
        }
    }
}
