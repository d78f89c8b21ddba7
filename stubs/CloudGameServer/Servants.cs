// Stand-in for the cloud-game backend's servants (cloudgameui, liveui, onlineui, commui, huyauserui, wupui, configui): one method each.
using System;
using System.Collections.Generic;
using System.Linq;
using CloudGame;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace CloudGameServer
{
    public partial class Backend
    {
        private static readonly Dictionary<TafCloudGameErrorCode, string> EnterErrors = new()
        {
            [TafCloudGameErrorCode.CLOUDGAME_ERR_NONE] = "游戏不存在",
            [TafCloudGameErrorCode.CLOUDGAME_ERR_TOUSER_TIMEOUT] = "游戏时长用尽",
            [TafCloudGameErrorCode.CLOUDGAME_ERR_NOPRIVILEGE] = "试玩时间已用完",
            [TafCloudGameErrorCode.CLOUDGAME_ERR_INGAME] = "已在游戏中",
            [TafCloudGameErrorCode.CLOUDGAME_ERR_INQUEUE] = "已在排队中",
        };

        private (JceStruct, int) CloudGameUi(UniPacket p)
        {
            switch (p.FuncName)
            {
                case "getCloudGameBanner":
                    return (new GetCloudGameBannerRsp
                    {
                        vBanner = _cat.banners.Select(b => new CloudGameBanner
                            { sTitle = b.title, sDesc = b.desc, sBannerPic = _cat.Abs(b.pic), sBannerBackground = _cat.Abs(b.bg), sGamePackage = b.game }).ToList()
                    }, 0);
                case "getCloudGameInfo":
                {
                    var q = Req<GetCloudGameBaseInfoReq>(p);
                    int size = _cat.page_size, page = Math.Max(0, q.iPage);
                    return (new GetCloudGameBaseInfoRsp
                    {
                        vCloudGame = _cat.games.Skip(page * size).Take(size).Select(_cat.Base).ToList(),
                        iHasMore = (page + 1) * size < _cat.games.Count ? 1 : 0,
                    }, 0);
                }
                case "getCloudGameDetailPage":
                {
                    var q = Req<GetCloudGameDetailPageReq>(p);
                    var g = _cat.Game(q.sGameId);
                    if (g == null) return (new GetCloudGameDetailPageRsp(), 1);
                    var trial = new List<CloudGameDetailPageTrialGameInfo>();
                    if (g.trial != 0)
                        trial.Add(new CloudGameDetailPageTrialGameInfo { iRemainTime = (int)TrialLeft(U(q.tId.lUid), g), sTrialGuideAction = g.trial_guide });
                    // A trial game's detail names its full version, which the client starts from "开始游戏".
                    var baseInfo = _cat.Base(_cat.Game(g.full) ?? g);
                    return (new GetCloudGameDetailPageRsp { tGameInfo = new CloudGameDetailInfo { tBaseInfo = baseInfo }, vTrialGameInfo = trial }, 0);
                }
                case "getCloudGameTrialInfo":
                {
                    var q = Req<GetCloudGameTrialDetailReq>(p);
                    return (new GetCloudGameTrialDetailRsp { vGameInfo = (q.vGamePackage ?? new()).Select(_cat.Game).Where(g => g != null).Select(_cat.Base).ToList() }, 0);
                }
                case "getCloudGameBaseInfoById":
                {
                    var g = _cat.Game(Req<GetCloudGameBaseInfoByIdReq>(p).sGameId);
                    return (new GetCloudGameBaseInfoByIdRsp { tGameInfo = g == null ? null : _cat.Base(g) }, g == null ? 1 : 0);
                }
                case "searchCloudGameInfo":
                {
                    string key = Req<SearchCloudGameReq>(p).sKeyword.Trim();
                    bool Has(string s) => s.Contains(key, StringComparison.OrdinalIgnoreCase);
                    var found = key == "" ? new List<GameData>() : _cat.games.Where(g => Has(g.name) || g.labels.Any(Has)).ToList();
                    return (new SearchCloudGameRsp { vGameInfo = found.Select(g => new CloudGameSearchItem { tGameInfo = _cat.Base(g) }).ToList() }, 0);
                }
                case "getHotSearchCloudGame":
                    return (new GetHotSearchCloudGameRsp { vHotGame = _cat.hot.Select(_cat.Game).Where(g => g != null).Select(_cat.Base).ToList() }, 0);
                case "getUserCloudGameHistory":
                    return (new UserCloudGameHistoryRsp
                    {
                        vGameInfo = U(Req<UserCloudGameHistoryReq>(p).tId.lUid).History.Select(_cat.Game).Where(g => g != null).Select(_cat.Base).ToList()
                    }, 0);
                case "getCloudGameUserGamePrivilege":
                    return (new GetCloudGameUserGamePrivilegeRsp { lAvailableTime = U(Req<GetCloudGameUserGamePrivilegeReq>(p).tId.lUid).PlayTime }, 0);
                case "getCloudGameConfigInfo":
                {
                    var g = _cat.Game(Req<GetCloudGameConfigInfoReq>(p).sGameId);
                    return (new GetCloudGameConfigInfoRsp { tConfigInfo = new CloudGameConfigInfo { vLoadingGameDesc = g?.tips.ToList() ?? new() } }, g == null ? 1 : 0);
                }
                case "getCloudGameMappingInfo":
                    return (new GetCloudGameMappingInfoRsp { mpCGid2ZenterixGid = new Dictionary<string, int>(_cat.game_id_map) }, 0);
                case "enterCloudGameQueue":
                {
                    var q = Req<EnterCloudGameQueueReq>(p);
                    var u = U(q.tId.lUid);
                    var g = _cat.Game(q.sGameId);
                    TafCloudGameErrorCode? err =
                        g == null ? TafCloudGameErrorCode.CLOUDGAME_ERR_NONE
                        : u.PlayTime <= 0 ? TafCloudGameErrorCode.CLOUDGAME_ERR_TOUSER_TIMEOUT
                        : g.trial != 0 && TrialLeft(u, g) <= 0 ? TafCloudGameErrorCode.CLOUDGAME_ERR_NOPRIVILEGE
                        : RoomOf(u.Uid) != null ? TafCloudGameErrorCode.CLOUDGAME_ERR_INGAME
                        : _queue.Any(e => e.Uid == u.Uid) ? TafCloudGameErrorCode.CLOUDGAME_ERR_INQUEUE
                        : null;
                    if (err != null)
                        return (new EnterCloudGameQueueRsp { iRetCode = (int)err, sMessage = EnterErrors[err.Value] }, (int)TafResult.TAF_CGAME_ERR_ENTER_FAIL);
                    _grants.RemoveAll(e => e.Uid == u.Uid);
                    var entry = new QueueEntry { Uid = u.Uid, GameId = g.id, Tid = q.tId, Beat = DateTime.Now, Session = NewId() };
                    if (Free > 0 && _queue.Count == 0)
                    {
                        Grant(entry);
                        return (new EnterCloudGameQueueRsp { iStatus = (int)GameQueueState.Normal, sQueueSessionId = entry.Session }, 0);
                    }
                    _queue.Add(entry);
                    entry.Rank = _queue.Count;
                    return (new EnterCloudGameQueueRsp { iStatus = (int)GameQueueState.InQueue, iRank = entry.Rank, sQueueSessionId = entry.Session }, 0);
                }
                case "onCloudGameQueueHeartBeat":
                {
                    string session = Req<OnCloudGameQueueHeartBeatReq>(p).sQueueSessionId;
                    var e = _queue.Concat(_grants).FirstOrDefault(x => x.Session == session);
                    if (e != null) e.Beat = DateTime.Now;
                    return (new OnCloudGameQueueHeartBeatRsp(), e == null ? 1 : 0);
                }
                case "exitCloudGameQueue":
                {
                    long uid = Req<ExitCloudGameQueueReq>(p).tId.lUid;
                    bool left = _queue.RemoveAll(e => e.Uid == uid) > 0;
                    if (left) Promote();
                    return (new ExitCloudGameQueueRsp { iRetCode = left || _grants.Any(e => e.Uid == uid) ? 0 : 1 }, 0);
                }
                case "getUserCloudGameQueueInfo":
                {
                    var q = Req<GetUserCloudGameQueueInfoReq>(p);
                    var e = _queue.FirstOrDefault(x => x.Uid == q.lUid);
                    var info = e != null ? Info(e, GameQueueState.InQueue) : _grants.FirstOrDefault(x => x.Uid == q.lUid) is QueueEntry gr ? Info(gr, GameQueueState.Normal) : null;
                    var g = _cat.Game(info?.sGameId ?? "");
                    return (new GetUserCloudGameQueueInfoRsp { tCloudGameQueuePushInfo = info, tGameBaseInfo = g == null ? null : _cat.Base(g) }, 0);
                }
                case "startCloudGame":
                {
                    var q = Req<StartCloudGameReq>(p);
                    var u = U(q.tId.lUid);
                    var gr = _grants.FirstOrDefault(e => e.Uid == u.Uid && e.GameId == q.sGameId);
                    if (RoomOf(u.Uid) != null) return (new StartCloudGameRsp { sMessage = "已在游戏中" }, 1);
                    if (gr == null) return (new StartCloudGameRsp { sMessage = "没有为你分配云机器, 请重新排队" }, 2);
                    _grants.Remove(gr);
                    var r = new Room { Id = $"room{++_seq}", GameId = gr.GameId, Uid = u.Uid, Tid = q.tId, Beat = DateTime.Now, StreamSession = ++_seq };
                    _rooms[r.Id] = r;
                    u.History.Remove(r.GameId);
                    u.History.Insert(0, r.GameId);
                    Log($"room {r.Id} of uid={u.Uid} runs {r.GameId}");
                    return (new StartCloudGameRsp
                    {
                        sRoomId = r.Id, sServerIP = _opt.Host, iServerPort = _opt.WsPort, iHeartBeatInterval = 10,
                        lStreamSessionId = r.StreamSession, mpReportParams = new Dictionary<string, string>(_cat.provinces),
                    }, 0);
                }
                case "cloudGameHeartBeat":
                {
                    var q = Req<CloudGameHeartBeatReq>(p);
                    bool ok = _rooms.TryGetValue(q.sRoomId, out var r) && r.Uid == q.tId.lUid;
                    if (ok) r.Beat = DateTime.Now;
                    return (new CloudGameHeartBeatRsp(), ok ? 0 : 1);
                }
                case "stopCloudGame":
                {
                    var q = Req<StopCloudGameReq>(p);
                    if (_rooms.TryGetValue(q.sRoomId, out var r) && r.Uid == q.tId.lUid)
                    {
                        StopRoom(r, null, "用户结束");
                        return (new StopCloudGameRsp { sMessage = "游戏已结束" }, 0);
                    }
                    bool released = _grants.RemoveAll(e => e.Uid == q.tId.lUid) > 0;
                    if (released) Promote();
                    return (new StopCloudGameRsp { sMessage = released ? "已释放云机器" : "没有运行中的游戏" }, 0);
                }
                case "getUserRunningGame":
                {
                    var r = RoomOf(Req<GetUserRunningGameReq>(p).tId.lUid);
                    if (r == null) return (new GetUserRunningGameRsp(), 0);
                    return (new GetUserRunningGameRsp
                    {
                        tId = r.Tid, sGameId = r.GameId, sRoomId = r.Id, sServerIP = _opt.Host, iServerPort = _opt.WsPort,
                        iHeartBeatInterval = 10, lStreamSessionId = r.StreamSession, tGameInfo = _cat.Base(_cat.Game(r.GameId)),
                    }, 0);
                }
                case "getArchiveList":
                {
                    var q = Req<GetArchiveListReq>(p);
                    return (new GetArchiveListRsp { vArchiveList = U(q.tId.lUid).Archives.Where(a => a.sGameId == q.sGameId).ToList() }, 0);
                }
                case "delArchiveById":
                {
                    var q = Req<DelArchiveByIdReq>(p);
                    int n = U(q.tId.lUid).Archives.RemoveAll(a => a.sGameId == q.sGameId && a.lArchiveId == q.lArchiveId);
                    return (new DelArchiveByIdRsp(), n > 0 ? 0 : 1);
                }
            }
            return Unknown;
        }

        private (JceStruct, int) LiveUi(UniPacket p)
        {
            switch (p.FuncName)
            {
                case "beginLive":
                {
                    var q = Req<BeginLiveReq>(p);
                    var u = U(q.tId.lUid);
                    if (!u.Verified) return (new BeginLiveRsp(), 1);
                    bool replaced = u.Live != null;
                    var l = u.Live = new Live
                    {
                        Id = ++_seq, RoomId = (int)(u.Uid % 90000000) + 10000000, BitRate = q.iBitRate, Beat = DateTime.Now,
                    };
                    l.Stream = $"{u.Uid}-{l.Id}";
                    _lives[l.Id] = l;
                    if (replaced)
                        Push(u.Uid, 8000, new BeginLiveNotice { lLiveId = l.Id });
                    return (new BeginLiveRsp { iRoomId = l.RoomId, lLiveId = l.Id, sStreamName = l.Stream }, 0);
                }
                case "endLive":
                {
                    var q = Req<EndLiveReq>(p);
                    var u = U(q.tId.lUid);
                    if (u.Live == null) return (q, 1);
                    EndLive(u);
                    return (q, 0);
                }
                case "changeLiveInfo":
                {
                    var q = Req<ChangeLiveInfoReq>(p);
                    U(q.tId.lUid).LiveName = q.sLiveDesc;
                    return (new ChangeLiveInfoRsp { sMessage = "直播间名称: " + q.sLiveDesc }, 0);
                }
                case "changeStreamSetting":
                {
                    var q = Req<ChangeStreamSettingReq>(p);
                    var l = U(q.tId.lUid).Live;
                    if (l != null) l.BitRate = q.iBitRate;
                    return (null, l == null ? 1 : 0);
                }
                case "setPresenterLiveAnnouncement":
                {
                    var q = Req<LiveAnnouncementSettingReq>(p);
                    U(q.tId.lUid).Announcement = q.sLiveAnnouncement;
                    return (new LiveAnnouncementSettingRsp { sMessage = "公告已更新" }, 0);
                }
                case "getPresenterLiveAnnouncement":
                    return (new LiveAnnouncementFetchRsp { sLiveAnnouncement = U(Req<LiveAnnouncementFetchReq>(p).lUId).Announcement }, 0);
                case "getPresenterVeriInfo":
                    return (new GetPresenterVeriInfoRsp { iVerified = U(Req<GetPresenterVeriInfoReq>(p).lPresenterUid).Verified ? 1 : 0 }, 0);
            }
            return Unknown;
        }

        private (JceStruct, int) OnlineUi(UniPacket p)
        {
            if (p.FuncName != "presenterHeartBeatNotify") return Unknown;
            var q = Req<PresentHeartBeatReq>(p);
            var l = U(q.tId.lUid).Live;
            if (l != null) l.Beat = DateTime.Now;
            return (q, l == null ? 1 : 0);
        }

        private (JceStruct, int) CommUi(UniPacket p)
        {
            if (p.FuncName != "getLiveSummary") return Unknown;
            bool known = _lives.TryGetValue(Req<GetLiveSummaryReq>(p).lLiveId, out var l);
            return (new GetLiveSummaryRsp { iPeakViewer = l?.Peak ?? 0 }, known ? 0 : 1);
        }

        private (JceStruct, int) HuyaUserUi(UniPacket p)
        {
            if (p.FuncName != "getUserProfile") return Unknown;
            var q = Req<GetUserProfileReq>(p);
            var u = U(q.lUid != 0 ? q.lUid : q.tId.lUid);
            return (new GetUserProfileRsp
            {
                tUserProfile = new UserProfile { tUserBase = new UserBase { sNickName = u.Nick, sAvatarUrl = u.Avatar, sZenterixId = u.Uid.ToString() } }
            }, 0);
        }

        private (JceStruct, int) WupUi(UniPacket p)
        {
            if (p.FuncName != "doCGSign") return Unknown;
            var u = U(Req<CGSignCommReq>(p).tId.lUid);
            if (u.SignDay == DateTime.Today) return (new CGSignRsp { sMsg = "今日已签到" }, 1);
            u.SignDay = DateTime.Today;
            return (new CGSignRsp { sMsg = "签到成功" }, 0);
        }

        private (JceStruct, int) ConfigUi(UniPacket p)
        {
            if (p.FuncName != "getDynamicConfig") return Unknown;
            var config = new Dictionary<string, string>();
            foreach (var name in Req<GetDynamicConfigReq>(p).mpItems?.Keys ?? Enumerable.Empty<string>())
                if (_cat.dynamic.TryGetValue(name, out var values))
                    foreach (var kv in values) config[kv.Key] = kv.Value;
            return (new GetDynamicConfigRsp { mpConfig = config }, 0);
        }
    }
}
