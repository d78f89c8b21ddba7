// Stand-in for the native input-hook library (a device): the calls are taken and do nothing, so no local input is captured.
using System;

namespace CP.MainFrame.Utility
{
    internal static class InputWrapper
    {
        public const int CallResult_OK = 0;

        /// <summary>
        /// 鼠标键盘事件: type 0 鼠标, 1 键盘; data 为事件的Jce字节
        /// </summary>
        public delegate void SendMouseInfoEventHandler(int type, IntPtr data, int length);

        /// <summary>
        /// 手柄事件: data 为 Joystick.* 的Jce字节
        /// </summary>
        public delegate void SendJoystickEventHandler(int type, IntPtr data, int length);

        public static int InputWrapper_Init()
        {
            return CallResult_OK;
        }

        public static int InputWrapper_UnInit()
        {
            return CallResult_OK;
        }

        public static int InputWrapper_InitHook(IntPtr host, SendMouseInfoEventHandler mouse, SendJoystickEventHandler joystick)
        {
            return CallResult_OK;
        }

        public static int InputWrapper_UnInitHook()
        {
            return CallResult_OK;
        }

        public static void InputWrapper_SetWindowActiveState(bool active)
        {
        }

        public static void InputWrapper_ConfigLocalCursor(bool show, bool clip)
        {
        }

        public static void InputWrapper_SetVideoPos(uint left, uint top, uint width, uint height)
        {
        }

        public static void InputWrapper_SetHostTopLeft(int left, int top)
        {
        }

        public static void InputWrapper_SetMouseRelativeMode(bool relative)
        {
        }
    }
}
