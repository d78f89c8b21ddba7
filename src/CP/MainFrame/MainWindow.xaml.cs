/*
 * Code behind the main window. It switches between four pages and opens search and modal dialogs.
 * At construction it hands the search popup and the mini card to their view models.
 */
using System.Windows;
using System.Windows.Input;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.Public;
using CP.MainFrame.Module.Public.Model;
using ZenterixFX.Dispatcher;

namespace CP.MainFrame
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑: 大厅, 搜索, 详情, 我的 四个页面与排队小卡片
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Gives the shared search view model its popup element.
            SearchVM.Instance.SearchPopup = SearchPopup;
            QueueVm.SetMiniCard(MiniCard);
        }

        /// <summary>
        /// 只显示其中一个页面
        /// </summary>
        internal void ShowPage(UIElement page)
        {
            // Passing a page that is not in this list hides all four.
            foreach (UIElement p in new UIElement[] { HallPage, SearchResultPage, DetailPage, MyPage })
            {
                p.Visibility = p == page ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void OnClickHall(object sender, RoutedEventArgs e)
        {
            ShowPage(HallPage);
        }

        private void OnClickMy(object sender, RoutedEventArgs e)
        {
            ShowPage(MyPage);
        }

        private void OnSearchBoxFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus opens the popup, and in this window only a search closes it again.
            SearchPopup.IsOpen = true;
        }

        private void OnSearchBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter takes the same path as the search button.
                OnClickSearch(sender, e);
            }
        }

        private void OnClickSearch(object sender, RoutedEventArgs e)
        {
            SearchPopup.IsOpen = false;
            // The popup closes first. The text is trimmed and posted as a message, so an empty box
            // posts an empty key.
            UIDispatcher.Instance.PostMessage(new SearchGame { sKey = SearchBox.Text.Trim() });
        }

        private void OnClickSetting(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes, and Owner keeps the dialog above this
            // window.
            new SettingDialog { Owner = this }.ShowDialog();
        }

        private void OnClickFeedback(object sender, RoutedEventArgs e)
        {
            new FeedbackWindow { Owner = this }.ShowDialog();
        }

        private void OnClickAbout(object sender, RoutedEventArgs e)
        {
            new AboutWindow { Owner = this }.ShowDialog();
        }
    }
}
