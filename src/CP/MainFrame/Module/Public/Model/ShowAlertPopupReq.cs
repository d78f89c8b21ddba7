/*
 * Request describing an alert popup: title, type, content, button labels, a parent window and a
 * callback that receives a ShowAlertPopupRsp.
 */
using System;
using System.Windows;

namespace CP.MainFrame.Module.Public.Model
{
    public class ShowAlertPopupReq
    {//弹窗类型错误-内容错误-确认文案-取消文案-回调(？)-挂载窗口(默认为主页面)
        public string Title { get; set; }
        public AlertType Type { get; set; }
        public string Content { get; set; }
        public string OkName { get; set; }
        public string CancelName { get; set; }
        public Window ParentWnd { get; set; }
        public Action<ShowAlertPopupRsp> Act { get; set; }
    }
}
