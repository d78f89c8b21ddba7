/*
 * Search feedback popup. Its only code-behind behaviour is closing itself when OK is clicked.
 */
using System.Windows;

namespace CP.MainFrame.Module.Hall
{
    /// <summary>
    /// SearchFeedbackPopup.xaml 的交互逻辑
    /// </summary>
    public partial class SearchFeedbackPopup
    {
        public SearchFeedbackPopup()
        {
            InitializeComponent();
        }

        private void _onClickOk(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
