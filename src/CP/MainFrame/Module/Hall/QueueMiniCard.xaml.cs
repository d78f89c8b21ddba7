/*
 * Compact queue card driven by a QueueVm DataContext. Cancel leaves the queue and hides the card;
 * Detail hides the card and opens the large queue view through the view model.
 */
using System.Windows;
using System.Windows.Controls;
using CP.MainFrame.Module.Hall.ViewModel;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// QueueMiniCard.xaml 的交互逻辑
  /// </summary>
  public partial class QueueMiniCard : UserControl
  {
    public Window MainWindow;
    public QueueMiniCard()
    {
      InitializeComponent();

      UseLayoutRounding = true; //布局时使用一致的空白区舍入
    }
    
    private void OnClickCancel(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as QueueVm;
      // The card collapses even when DataContext is not a QueueVm.
      vm?.CancelQueueGame(true);

      //退出排队，关闭队列小窗
      Visibility = Visibility.Collapsed;
    }
    private void OnClickDetail(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as QueueVm;
      if (vm == null) return;

      //排队大窗
      Visibility = Visibility.Collapsed;
      vm.ShowBigCard();
    }
    private void OnLoaded(object sender, RoutedEventArgs e)
    {

    }
  }
}
