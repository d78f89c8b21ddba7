/*
 * Records one local joystick's instance id and its control counts, and whether it has been plugged
 * into the server as an emulated pad with a serial number.
 */
namespace CP.MainFrame.Module.Game.Control
{
    internal class Joystick
    {
        // For joystick
        public const int INVALID_JOYSTICK = -1;                // An invalid joystick

        /// <summary>
        /// Starts as INVALID_JOYSTICK, which is -1, until the constructor stores the id it is
        /// given.
        /// </summary>
        public int InstanceId { get; protected set; } = INVALID_JOYSTICK;            // id
        public int Axes { get; protected set; }                // No. of axes (may be 0)
        public int Balls { get; protected set; }				// No. of balls (may be 0)
        public int Hats { get; protected set; }					// No. of hats (may be 0)
        public int Buttons { get; protected set; }				// No. of buttons (may be 0)
        public int SerialNumber { get; protected set; }          // 服务端某个手柄对应的唯一编号。从1开始(0是空缺手柄位置)
        public bool IsPlugined { get; protected set; }           // 是否已经插入到服务端模拟手柄

        internal Joystick(int instanceId, int axes, int balls, int hats, int buttons)
        {
            InstanceId = instanceId;
            Axes = axes;
            Balls = balls;
            Hats = hats;
            Buttons = buttons;
        }

        /// <summary>
        /// Marks the pad as plugged and stores its serial in one step. Nothing in this class clears
        /// either value, so IsPlugined stays true once set.
        /// </summary>
        internal void SetJoystickPlugined(int serial_number)
        {
            IsPlugined = true;
            SerialNumber = serial_number;
        }
    }
}
