/*
 * Payload wrapping one internal GameShowInfo property, tGameShowInfo.
 */
using CP.MainFrame.Module.Game.Model;

namespace CP.MainFrame.Module.Public.Model
{
    public class RequeueRequest
    {
        internal GameShowInfo tGameShowInfo { set; get; }
    }
}
