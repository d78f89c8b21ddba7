/*
 * Game list panel bound to the shared GameListVM singleton. When its load handler runs, it asks
 * the view model for the game list with status None.
 */
using System.Windows;
using System.Windows.Controls;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Module.Game;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// GameListLayout.xaml 的交互逻辑
  /// </summary>
  public partial class GameListLayout : UserControl
  {
    private readonly GameListVM _vm;

    public GameListLayout()
    {
      InitializeComponent();
      UseLayoutRounding = true; //布局时使用一致的空白区舍入

      DataContext = _vm = GameListVM.Instance;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // The None status is cast to int for the request.
      _vm.ReqGameList((int)CloudGameStatus.None);
    }
  }
}
