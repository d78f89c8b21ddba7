/*
 * Plain data holders for one cloud game session: what to show for the game, how to reach and run
 * its stream, province details, and trial time; GameInfo bundles them and is what the game service
 * builds when it starts or resumes a game.
 */
using System;

namespace CP.MainFrame.Module.Game.Model
{
    class GameExtraInfo
    {
        public string user_province { get; set; }
        public string proxy_province { get; set; }
        public string cloud_province { get; set; }
    }

    class GameRunInfo
    {
        public long Uid { get; set; }
        public string RoomId { get; set; }
        public long SessionId { get; set; }
        public string ServerIp { get; set; }
        public int ServerPort { get; set; }
        public int AppId { get; set; }
        public int iMouseType { get; set; }
        public int iHeartBeatInterval { get; set; }
        public IntPtr handle { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public string GameIp { get; set; }
        public int iCodeRateType { get; set; }
    }

    class GameShowInfo
    {
        public string sGame { get; set; }
        public string sUri { get; set; }
        public string sDesc { get; set; }
        public string sGameId { get; set; }
        public string sBgPic { get; set; }
        public int iMouseType { get; set; }
        public int iGameType { get; set; }
        public string sCornerDesc { get; set; }
        public int iTrialType { get; set; }
        public string sSessionId { get; set; }
        public int recovery { get; set; }
        public int iCodeRateType { get; set; }
    }

    /// <summary>
    /// Reduced bundle of show info, source and test address, nested inside trial info; tShowInfo
    /// starts as an empty object rather than null.
    /// </summary>
    class GameInfoZ
    {
        internal GameShowInfo tShowInfo { get; set; } = new GameShowInfo();
        internal SourceFrom eSourceFrom { get; set; }
        internal string sTestIp { get; set; }
    }

    class TrialInfo
    {
        internal int iTrialTime { get; set; }
        internal string sTrialGuideAction { get; set; } = "";
        internal GameInfoZ zGameInfo { get; set; } = new GameInfoZ();
    }

    /// <summary>
    /// Aggregate passed to the game service; only tTrialInfo has a default, so the show, run and
    /// extra parts stay null until a caller sets them.
    /// </summary>
    class GameInfo
    {
        internal GameShowInfo tShowInfo { get; set; }
        internal GameRunInfo tRunInfo { get; set; }
        internal GameExtraInfo tExtraInfo { get; set; }
        internal SourceFrom eSourceFrom { get; set; }
        internal TrialInfo tTrialInfo { get; set; } = new TrialInfo();
        internal string sTestIp { get; set; }

        /// <summary>
        /// MemberwiseClone copies only references, so the copy and the original share the same
        /// show, run, extra and trial objects, and a change inside one of them shows through both.
        /// </summary>
        internal GameInfo ShallowCopy()
        {
            return (GameInfo)this.MemberwiseClone();
        }
    }
}
