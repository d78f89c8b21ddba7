/*
 * Search results page bound to the shared SearchVM singleton, so it sees the same search state as
 * the search popup.
 */
using System.Windows;
using System.Windows.Controls;

using CP.MainFrame.Module.Hall.ViewModel;

namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// SearchPage.xaml 的交互逻辑
  /// </summary>
  public partial class SearchPage : UserControl
  {
    private readonly SearchVM _vm;
    public SearchPage()
    {
      InitializeComponent();
      DataContext = _vm = SearchVM.Instance;
    }
  }
}
