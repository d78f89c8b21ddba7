using CP.MainFrame.Module.Play.ViewModel;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace CP.MainFrame.Module.Play
{
    /// <summary>
    /// PublicChat.xaml 的交互逻辑
    /// </summary>
    public partial class PublicChat : UserControl,  System.Windows.Markup.IComponentConnector
    {
        private PlayVM _vm;

        bool bScrollToEndEnable = true;

        public PublicChat()
        {
            InitializeComponent();
        }
        private void _onNewMsg()
        {
            try
            {
                if (!bScrollToEndEnable)
                    if (_vm != null)
                        _vm.CanGoNewMsg = true;
            }
            catch { }
        }

        private void PublicChatList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (_vm == null)
                {                    
                    _vm = this.DataContext as PlayVM;
                    if (_vm == null) return;
                    _vm.NewMsgAct += _onNewMsg;
                }
                bScrollToEndEnable = (Math.Abs(PublicChatList.VerticalOffset + PublicChatList.ViewportHeight - PublicChatList.ExtentHeight) < 5 && Math.Abs(PublicChatList.ViewportHeight) > 0) || PublicChatList.ExtentHeight < PublicChatList.ViewportHeight;
                if (bScrollToEndEnable)
                    _vm.CanGoNewMsg = false;
                if (e.VerticalChange < 0)//往上滚动
                {
                    bScrollToEndEnable = false;
                    if (_vm.IsAutoScrollEnd)
                        _vm.IsAutoScrollEnd = false;
                }
            }
            catch
            {

            }
        }

        private void NewMessage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_vm != null)
                {
                    _vm.IsAutoScrollEnd = true;
                    _vm.CanGoNewMsg = false;
                    bScrollToEndEnable = true;
                }
            }
            catch
            {
            }
        }        
    }
}
