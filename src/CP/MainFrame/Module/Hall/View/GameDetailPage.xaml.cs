/*
 * Hosts the game detail view and binds it to the single shared GameListVM instance, so its
 * bindings follow that model's current game.
 */
using System.Windows.Controls;
using CP.MainFrame.Module.Hall.ViewModel;

namespace CP.MainFrame.Module.Hall.View
{
    /// <summary>
    /// GameDetail页面: 当前游戏的封面, 名称, 试玩时长与开始/试玩按钮
    /// </summary>
    public partial class GameDetailPage : UserControl
    {
        public GameDetailPage()
        {
            InitializeComponent();
            DataContext = GameListVM.Instance;
        }
    }
}
