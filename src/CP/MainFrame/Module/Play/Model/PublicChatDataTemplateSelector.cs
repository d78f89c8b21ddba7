/*
 * Message types for a public chat list and a template selector for them. The selector reads only
 * PublicMsg.eMsgType. Type_Message gets MsgTemplate and Type_SysMessage gets SystemMsgTemplate.
 * Any other item, including one that is not a PublicMsg or has Type_None, falls through to
 * DataTemplateSelector's base method, which returns null. Exceptions inside the selection also
 * fall through to that path.
 */
using ZenterixFX.UILibrary.UI;
using System.Windows;
using System.Windows.Controls;

namespace CP.MainFrame.Module.Play.Model
{
    /// <summary>
    /// A plain data holder for a user's chat line: sender uid, nickname and text. It holds no
    /// logic.
    /// </summary>
    public class ChatMsgItem
    {
        public long lUid { get; set; }
        public string sNick { get; set; }
        public string sContent { get; set; }
    }

    /// <summary>
    /// 公屏消息模板选择器
    /// </summary>
    public class PublicChatDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 用户消息模板
        /// </summary>
        public DataTemplate MsgTemplate { get; set; }
        /// <summary>
        /// 系统消息模板
        /// </summary>
        public DataTemplate SystemMsgTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Template choice depends only on eMsgType. The objMsg payload is never inspected.
                var info = item as PublicMsg;
                if (info != null)
                {
                    switch (info.eMsgType)
                    {
                        case PublicMsg.MsgType.Type_Message:
                            return MsgTemplate;
                        case PublicMsg.MsgType.Type_SysMessage:
                            return SystemMsgTemplate;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
            // Reached for non-PublicMsg items, for Type_None or any unlisted type, and after a
            // caught exception.
            return base.SelectTemplate(item, container);
        }
    }

    public class PublicMsg {

        public enum MsgType
        {
            /// <summary>
            /// Type_None is first, so it is default(MsgType). A PublicMsg whose type is never set
            /// selects no template.
            /// </summary>
            Type_None,
            Type_Message,
            Type_SysMessage,
        };

        public MsgType eMsgType { get; set; }
        /// <summary>
        /// An untyped payload. Its runtime type need not match eMsgType; only the templates decide
        /// how it is shown.
        /// </summary>
        public object objMsg { get; set; }


    }

    /// <summary>
    /// A plain holder for system message text, with no sender fields.
    /// </summary>
    public class SystemMsgItem
    {
        public string sContent { get; set; }
    }

}
