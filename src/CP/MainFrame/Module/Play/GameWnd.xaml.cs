/*
 * Shows the game view bound to a PlayVM; once loaded, it moves to the screen's top-left corner and
 * opens a companion ToolWnd tied to it, which is closed along with this window.
 */
using System.Windows;
using CP.MainFrame.Module.Play.ViewModel;
using System.Windows.Markup;

namespace CP.MainFrame.Module.Play
{
    public partial class GameWnd : Window, IComponentConnector
    {
        private readonly PlayVM _vm;
        private ToolWnd _tw;

        internal GameWnd(PlayVM vm)
        {
            InitializeComponent();
            this.UseLayoutRounding = true;
            this.DataContext = _vm = vm;
        }

        internal void Exit() => _vm.Exit();

        private void GameWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Closing -> 可以取消掉关闭的过程！
            this.Closing += (s, args) =>
            {
                // Another Closing handler may already have cancelled the close, and then the owner
                // and the tool window are left as they are.
                if (args.Cancel) return;
                this.Owner?.Activate();
                _tw?.Close();
            };

            this.Top = this.Left = 0;
            _tw = new ToolWnd();
            _tw.SetAttachWindow(this, _vm);
            _tw.Show();
        }

        internal ToolWnd GetToolWnd() => _tw;
    }
}
