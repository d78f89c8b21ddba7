/*
 * A modal help window that closes from its close button. On closing, it re-activates its owner
 * window, if one is set, so focus returns to the window that opened it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CP.MainFrame.Module.My
{
    /// <summary>
    /// PlayTimeHelpDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PlayTimeHelpDialog : Window
    {
        public PlayTimeHelpDialog()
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
