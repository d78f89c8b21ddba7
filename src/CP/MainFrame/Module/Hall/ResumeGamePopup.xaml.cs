/*
 * Popup offering to resume a game, driven by a StartVm DataContext. Cancel stops the game and
 * closes the popup; Start closes it and resumes. Without a StartVm, both buttons do nothing and
 * the popup stays open.
 */
using System.Windows;
using CP.MainFrame.Module.Hall.ViewModel;
using ZenterixFX.UILibrary.Wnd;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// ResumeGamePopup.xaml 的交互逻辑
  /// </summary>
  public partial class ResumeGamePopup : MovableWindow
  {
    public ResumeGamePopup()
    {
      InitializeComponent();

      Closing += (sender, args) =>
      {
        Owner?.Activate();
      };

      UseLayoutRounding = true; //布局时使用一致的空白区舍入
    }

    private void OnClickCancel(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as StartVm;
      if (vm != null)
      {
        // The game is stopped before the popup closes.
        vm.StopGame();
        Close();
      }
    }

    private void OnClickStart(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as StartVm;
      if(vm != null)
      {
        // The popup closes before ResumeGame runs.
        Close();
        vm.ResumeGame();
      }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {

    }
  }
}
