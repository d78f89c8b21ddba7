/*
 * Loads its XAML layout and nothing more. It sets no data context and handles no events in code.
 */
using CP.MsgMgr.Model;
using Microsoft.Win32;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace CP.MainFrame.Module.My
{
    /// <summary>
    /// MyLayout.xaml 的交互逻辑
    /// </summary>
    public partial class MyLayout : UserControl
    {

        public MyLayout()
        {
            InitializeComponent();
        }
    }
}
