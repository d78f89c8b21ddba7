/*
 * Queue popup driven by a QueueVm DataContext. Cancel leaves the queue and closes the popup;
 * Continue closes it and shows the small queue card.
 */
using System.Windows;
using CP.MainFrame.Module.Hall.ViewModel;
using ZenterixFX.UILibrary.Wnd;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// QueuePopup.xaml 的交互逻辑
  /// </summary>
  public partial class QueuePopup : MovableWindow
  {
    public QueuePopup()
    {
      InitializeComponent();

      Closing += (sender, args) => {
        Owner?.Activate();
      };

      UseLayoutRounding = true; //布局时使用一致的空白区舍入
    }
    private void OnClickCancel(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as QueueVm;
      if (vm != null)
      {
        // Without a QueueVm DataContext, neither button does anything and the popup stays open.
        vm.CancelQueueGame(true);
        Close();
      }
    }
    private void OnClickContinue(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as QueueVm;
      if(vm!=null)
      {
        // The popup closes first, and then the small card takes its place.
        Close();
        vm.ShowSmallCard();
      }
    }
    private void OnLoaded(object sender, RoutedEventArgs e)
    {

    }
  }
}
