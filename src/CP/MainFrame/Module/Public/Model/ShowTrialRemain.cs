/*
 * Payload with two URI strings, a game name and a long iUsedTime.
 */
using CP.MainFrame.Module.Game.Model;

namespace CP.MainFrame.Module.Public.Model
{
    public class ShowTrialRemain
    {
        public string sUri { get; set; }
        public string sSteamUri { get; set; }
        public string sGameName { get; set; }
        public long iUsedTime { get; set; }
    }
}
