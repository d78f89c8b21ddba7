/*
 * Payload wrapping one internal GameInfo property, tGameInfo.
 */
using CP.MainFrame.Module.Game.Model;

namespace CP.MainFrame.Module.Public.Model
{
    public class ShowGameDetail
    {
        internal GameInfo tGameInfo { get; set; }
    }
}
