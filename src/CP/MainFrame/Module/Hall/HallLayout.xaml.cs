/*
 * Hall container whose only logic is creating a UiHandler and initialising its handlers when the
 * control loads.
 */
using System.Windows.Controls;
using System.Windows;
using CP.MainFrame.Utility;
using CP.MainFrame.Module.Hall.ViewModel;


namespace CP.MainFrame.Module.Hall
{
  /// <summary>
  /// HallLayout.xaml 的交互逻辑
  /// </summary>
  public partial class HallLayout : UserControl
  {
    private readonly UiHandler _uiHandler = new UiHandler();
    public HallLayout()
    {
      InitializeComponent();
      UseLayoutRounding = true; //布局时使用一致的空白区舍入
      Loaded += OnLoaded;
    }
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // This runs on every Loaded event, not once per instance.
      _uiHandler.InitHandlers();
    }
  }
}
