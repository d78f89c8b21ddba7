/*
 * Code-behind for a movable dialog driven by the StartVm in its DataContext: loading it starts the
 * game, and it closes at once when no StartVm is set.
 */
using System.Windows;
using System.Windows.Controls;

using CP.MainFrame.Module.Hall.ViewModel;

namespace CP.MainFrame.Module.Hall
{
    /// <summary>
    /// StartDialog.xaml 的交互逻辑
    /// </summary>
    public partial class StartDialog : ZenterixFX.UILibrary.Wnd.MovableWindow
    {
        internal StartDialog()
        {
            InitializeComponent();
        }

        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as StartVm;
            // Cancel closes the dialog only when there is no view model or CancelStartGame returns
            // true; a false result keeps it open.
            if (vm == null || vm.CancelStartGame())
            {
                this.Close();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as StartVm;
            if (vm != null)
            {
                vm.StartGame();
            }
            else
            {
                this.Close();
            }
        }
    }
}
