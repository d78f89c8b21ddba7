/*
 * Forwards one captured mouse or keyboard event to the cloud side as a protocol packet after
 * copying the native bytes into a managed array; type 0 selects the mouse protocol and any other
 * value the keyboard one.
 */
using System;
using System.Runtime.InteropServices;
using CP.MainFrame.Module.Game.Model;

namespace CP.MainFrame.Module.Play.ViewModel
{
    internal partial class PlayVM
    {
        /// <summary>
        /// 输入钩子的鼠标键盘事件(Jce字节)原样发往云端: type 0 鼠标, 1 键盘
        /// </summary>
        private void _onSendMouseEvent(int type, IntPtr data, int length)
        {
            var content = new byte[length];
            Marshal.Copy(data, content, 0, length);
            GetOp()?.SendProtocolPack(type == 0 ? ProtocolId.PROTOCOL_MOUSE_EVENT_CONTROL_JCE
                : ProtocolId.PROTOCOL_KEYBOARD_EVENT_CONTROL_JCE, content);

            ResetKickCount();
        }
    }
}
