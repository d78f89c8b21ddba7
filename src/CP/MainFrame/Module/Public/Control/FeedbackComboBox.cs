/*
 * Combo box pre-filled with six fixed feedback categories; a selected index follows their
 * insertion order, so reordering these lines changes what each index means.
 */
using System.Windows.Controls;

namespace CP.MainFrame.Module.Public.Control
{
    /// <summary>
    /// 反馈类型选择框
    /// </summary>
    public class FeedbackComboBox : ComboBox
    {
        public FeedbackComboBox()
        {
            Items.Add("游戏卡顿");
            Items.Add("画面模糊");
            Items.Add("无法启动游戏");
            Items.Add("操作异常");
            Items.Add("排队问题");
            Items.Add("其他");
        }
    }
}
