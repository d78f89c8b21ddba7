/*
 * A modal popup whose DataContext QRCodeHelper.Builder sets to a HelperViewModel. On closing, it
 * re-activates its owner window, if any, so focus goes back to that window.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace CP.MainFrame.Module.My
{
    /// <summary>
    /// QRCodePopup.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodePopup : Window
    {
        public QRCodePopup()
        {
            InitializeComponent();
            Closing += (sender, args) =>
            {
                this.Owner?.Activate();
            };
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
