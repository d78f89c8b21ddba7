/*
 * Report payloads made only of strings, each with uid; the game-level ones add the id, name, game
 * platform and platform.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public class SearchFeedbackRC
    {
        public string uid { get; set; }
        public string content { get; set; }
    }

    /// <summary>
    /// Holds uid alone, with no other field.
    /// </summary>
    public class ReportOnlyUidRC
    {
        public string uid { get; set; }
    }

    public class ReportPopularSearch
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
    }

    /// <summary>
    /// results is a string, so callers format any count or list themselves.
    /// </summary>
    public class ReportSearchPageShow
    {
        public string uid { get; set; }
        public string results { get; set; }
    }

    public class ReportDetailsShow
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
    }

    /// <summary>
    /// Has the same game fields as ReportDetailsShow and ReportPopularSearch, plus a trial_tag
    /// string.
    /// </summary>
    public class ReportStartGameClick
    {
        public string uid { get; set; }
        public string game_id { get; set; }
        public string game_name { get; set; }
        public string game_platform { get; set; }
        public string platform { get; set; }
        public string trial_tag { get; set; }
    }
}
