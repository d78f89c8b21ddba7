/*
 * Hosts the settings window, enabling layout rounding and re-activating its owner when it closes.
 */
using System.Windows;
using ZenterixFX.UILibrary.Wnd;

namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// SettingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SettingDialog : MovableWindow
    {
        public SettingDialog()
        {
            InitializeComponent();
            Closing += (sender, args) =>
            {
                Owner?.Activate();
            };
            this.UseLayoutRounding = true;
        }
    }
}
