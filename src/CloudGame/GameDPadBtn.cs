/*
 * Button values are powers of two, so pressed directions combine by bitwise OR; for example, up
 * and left give 5.
 */
namespace CloudGame
{
    public enum GameDPadBtn
    {
        DPad_up = 1,
        DPad_down = 2,
        DPad_left = 4,
        DPad_right = 8,
    }
}
