/*
 * Shows the save list bound to the PlayVM passed in, so load and delete actions work on that
 * caller's model.
 */
using System.Windows;
using CP.MainFrame.Module.Play.ViewModel;

namespace CP.MainFrame.Module.Play
{
    /// <summary>
    /// ArchManageWnd.xaml 的交互逻辑: 当前游戏的存档列表, 读取或删除
    /// </summary>
    public partial class ArchManageWnd : Window
    {
        internal ArchManageWnd(PlayVM vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
