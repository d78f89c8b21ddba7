/*
 * Search dropdown bound to the shared SearchVM singleton. Each load refreshes game heat and the
 * search history, and a button clears the history.
 */
using System.Windows;
using System.Windows.Controls;
using CP.MainFrame.Module.Hall.ViewModel;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// SearchPopupLayout.xaml 的交互逻辑
  /// </summary>
  public partial class SearchPopupLayout : UserControl
  {
    public SearchPopupLayout()
    {
      InitializeComponent();

      DataContext = SearchVM.Instance;
      Loaded += _onLoaded;
    }

    private void _onDeleteHistoryClick(object sender, RoutedEventArgs e)
    {
      // This clears the history through the shared instance, which is the same object as the
      // DataContext.
      SearchVM.Instance.DeleteHistory();
    }

    /// <summary>
    /// Both loads run again on each Loaded event.
    /// </summary>
    private void _onLoaded(object sender, RoutedEventArgs e)
    {
      //获取游戏热度
      SearchVM.Instance.GetHeat();

      //搜索历史记录
      SearchVM.Instance.LoadSearchHistory();
    }
  }
}
