/*
 * Builds and shows the QR code popup. Raw returns a new Builder each time, preset with the default
 * title and content. Title, Content and Owner override those values and return the same builder
 * for chaining. Show then opens a QRCodePopup modally on the UI thread, with the builder's
 * HelperViewModel as its DataContext.
 */
using ZenterixFX.Dispatcher;
using ZenterixFX.UILibrary.Helper;
using System.Windows;

namespace CP.MainFrame.Module.My.ViewModel
{
    /// <summary>
    /// 二维码操作弹窗.
    /// </summary>
    class QRCodeHelper
    {
        /// <summary>
        /// Title and Content go through Set for binding. Owner is a plain property that only tells
        /// Show which window to attach to.
        /// </summary>
        public class HelperViewModel : ViewModelBase
        {
            private string _title;
            public string Title { get => _title; set => Set("Title", ref _title, value); }

            private string _content;
            public string Content { get => _content; set => Set("Content", ref _content, value); }

            public Window Owner { get; set; }

        }

        public class Builder
        {
            /// <summary>
            /// The _vm field initializer runs before this constructor body, so _vm is never null
            /// here.
            /// </summary>
            public Builder()
            {
                _vm.Title = "打开YOWA云游戏app";
                _vm.Content = "签到做任务, 领游戏时长";
            }

            private readonly HelperViewModel _vm = new HelperViewModel();

            public Builder Title(string title)
            {
                _vm.Title = title;
                return this;
            }
            public Builder Content(string content)
            {
                _vm.Content = content;
                return this;
            }

            public Builder Owner(Window owner)
            {
                _vm.Owner = owner;
                return this;
            }

            public void Show()
            {
                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    // The owner is resolved when the popup opens, not when the builder is made. A
                    // null owner falls back to the application's main window.
                    _vm.Owner = _vm.Owner ?? Application.Current.MainWindow;
                    var dlg = new QRCodePopup { 
                        DataContext = _vm,
                        Owner = _vm.Owner,
                    };
                    // ShowDialog blocks inside the dispatched action until the popup closes.
                    dlg.ShowDialog();
                });
            }
        }

        /// <summary>
        /// A new Builder per access means settings from one popup never carry over to the next.
        /// </summary>
        public static Builder Raw
        {
            get 
            { 
                return new Builder();
            }
        }


    }
}
