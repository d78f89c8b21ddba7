/*
 * Hosts the game history list and binds it to the shared GameHistoriesVM singleton. Every instance
 * therefore shows the same CloudGameHistories collection.
 */
using CP.MainFrame.Module.My.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace CP.MainFrame.Module.My
{
    /// <summary>
    /// GameHistroiesLayout.xaml 的交互逻辑
    /// </summary>
    public partial class GameHistroiesLayout : UserControl
    {

        public GameHistroiesLayout()
        {
            InitializeComponent();
            DataContext = GameHistoriesVM.Instance;

        }
    }
}
