/*
 * Fluent builder for Toast. Each builder creates one Toast window and one data object. Content and
 * Foreground fill the data, Owner centres the toast on a parent, and Show attaches the data and
 * displays the window.
 */
using System.Windows;
using System.Windows.Media;

namespace CP.MainFrame.Module.Public
{
    class ToastDataContext
    {
        public string sContent { get; set; }

        public Color clrText { get; set; }
    }

    public sealed class ToastBuilder
    {
        public ToastBuilder()
        {
            _toastWnd = new Toast();
        }

        public ToastBuilder Content(string content)
        {
            _vm.sContent = content;

            return this;
        }
        public ToastBuilder Foreground(Color color)
        {
            _vm.clrText = color;

            return this;
        }
        public ToastBuilder Owner(Window parent)
        {
            _toastWnd.Owner = parent;
            _toastWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            return this;
        }

        public void Show()
        {
            _toastWnd.DataContext = _vm;
            _toastWnd.Show();
        }

        /// <summary>
        /// Every read creates a new builder and a new window, so a chain should start from it once
        /// per toast.
        /// </summary>
        public static ToastBuilder builder => new ToastBuilder();

        private Toast _toastWnd;
        private ToastDataContext _vm= new ToastDataContext();
    }
}
