// Stand-in for the cloud-game backend's content store: the games, banners, hot list, users and configuration read from catalogue.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ZENTERIX;

namespace CloudGameServer
{
    public class GameData
    {
        /// <summary>full: a trial game's full version, a non-trial game in full_versions that the hall doesn't list.</summary>
        public string id = "", name = "", desc = "", evaluation = "", pic = "", trial_guide = "", full = "";
        public int type, trial, trial_seconds, mouse, rate;
        public double score;
        public List<string> labels = new(), corner = new(), previews = new(), tips = new();
    }

    public class BannerData
    {
        public string game = "", title = "", desc = "", pic = "", bg = "";
    }

    public class UserData
    {
        public long uid;
        public string nick = "", avatar = "";
        public long play_time = -1;
        public bool verified;
    }

    public class Catalogue
    {
        public int page_size = 3;
        public long default_play_time = 7200;
        public List<GameData> games = new();
        public List<GameData> full_versions = new();
        public List<BannerData> banners = new();
        public List<string> hot = new();
        public Dictionary<string, Dictionary<string, string>> dynamic = new();
        public Dictionary<string, int> game_id_map = new();
        public Dictionary<string, string> provinces = new();
        public List<UserData> users = new();

        /// <summary>The http root that turns the catalogue's "/img/..." paths into absolute URLs.</summary>
        public string ImgRoot = "";

        public static Catalogue Load(string path, string imgRoot)
        {
            var cat = JsonSerializer.Deserialize<Catalogue>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
            cat.ImgRoot = imgRoot;
            return cat;
        }

        public string Abs(string pic) => pic.StartsWith("/") ? ImgRoot + pic : pic;

        public GameData Game(string id) => games.Concat(full_versions).FirstOrDefault(g => g.id == id);

        public CloudGameBaseInfo Base(GameData g) => new CloudGameBaseInfo
        {
            sGameName = g.name, sDesc = g.desc, sWebPic = Abs(g.pic), sGamePackage = g.id,
            iMouseType = g.mouse, iGameType = g.type, iTrialType = g.trial, iCodeRateType = g.rate,
            vCornerMark = g.corner.Select(c => new CloudGameCornerMark { sDesc = c }).ToList(),
            vPreviewInfo = g.previews.Select(p => new CloudGamePreviewInfo { sPicUrl = Abs(p) }).ToList(),
            sEvaluation = g.evaluation, dIGNScore = g.score, vGameLabel = g.labels.ToList(),
        };
    }
}
