/*
 * Defines gamepad button indices counting up from zero, and result codes where zero means success
 * and negative values mark failures.
 */
namespace CloudGame
{
    // 手柄标准按键定义
    public enum GamePadInputBtn
    {
        Pad_A = 0,
        Pad_B,
        Pad_X,
        Pad_Y,
        Pad_Start,
        Pad_Back,
        Pad_LeftShoulder,
        Pad_RightShoulder,
        Pad_Guide,
        Pad_LeftTrigger,
        Pad_RightTrigger,
        Pad_LeftStick,
        Pad_RightStick,
        Pad_DPad,
        /// <summary>
        /// Pad_MAX comes after Pad_DPad (13), so its value 14 equals the number of buttons.
        /// </summary>
        Pad_MAX
    }

    public enum GamePadCode
    {
        GPC_GAME_NOT_SURPORT = -3,			// 游戏不支持
        GPC_DRIVER_NOT_EXISTS = -2,			// 驱动未安装
        GPC_FAILURE = -1,					// 失败    GetLastError 中获得具体错误码
        GPC_SUCCESS = 0,					// 成功
    }
}
