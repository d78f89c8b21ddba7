/*
 * Popup shown when queueing finishes, driven by a QueueVm DataContext. Cancel leaves the queue and
 * stops the game; Start closes the popup and starts the game for QueueSession.
 */
using System;
using System.Windows;
using CP.MainFrame.Module.Hall.ViewModel;
using ZenterixFX.UILibrary.Wnd;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// QueueFinishPopup.xaml 的交互逻辑
  /// </summary>
  public partial class QueueFinishPopup : MovableWindow
  {
    /// <summary>
    /// This session is set by the code that creates the popup, and OnClickStart passes it to
    /// StartGame unchanged.
    /// </summary>
    internal String QueueSession;

    public QueueFinishPopup()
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
        // The popup calls with false, whereas the queue cards call with true. Afterwards it stops
        // the game, and it closes even without a view model.
        vm.CancelQueueGame(false);
        vm.StopGame();
      }
      Close();
    }

    private void OnClickStart(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as QueueVm;
      if (vm == null) return;
      // The popup closes before StartGame is called.
      Close();
      vm.StartGame(QueueSession);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {

    }
  }
}
