// Stand-in for the cloud-game backend's state: users, the queue for cloud machines, rooms, lives, the clock that spends play time, and the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CloudGame;
using Wup;
using Wup.Jce;
using ZENTERIX;

namespace CloudGameServer
{
    public class User
    {
        public long Uid, PlayTime;
        public string Nick, Avatar, Announcement = "", LiveName = "";
        public bool Verified;
        public DateTime SignDay;
        public Dictionary<string, long> Trial = new();
        public List<string> History = new();
        public List<GameArchive> Archives = new();
        public Live Live;
    }

    /// <summary>A user waiting for a machine, or holding a granted one until startCloudGame.</summary>
    public class QueueEntry
    {
        public long Uid;
        public int Rank;
        public string GameId, Session;
        public UserId Tid;
        public DateTime Beat, Expires;
    }

    public class Room
    {
        public string Id, GameId;
        public long Uid, StreamSession, Played;
        public int TrialOverSeconds;
        public UserId Tid;
        public DateTime Beat;
        public bool LimitPushed;
        public WsPeer Peer;
        public HashSet<int> Pads = new();
        public int NextPad;
    }

    public class Live
    {
        public long Id;
        public int RoomId, BitRate, Viewers, Peak;
        public string Stream;
        public DateTime Beat;
    }

    public partial class Backend
    {
        private const int GrantSeconds = 120, QueueTimeout = 180, RoomTimeout = 60, LiveTimeout = 60, MaxPads = 4, TrialGrace = 30;

        private readonly object _lock = new();
        private readonly Catalogue _cat;
        private readonly Options _opt;
        private readonly TafServer _taf;
        private readonly Dictionary<long, User> _users = new();
        private readonly List<QueueEntry> _queue = new();
        private readonly List<QueueEntry> _grants = new();
        private readonly Dictionary<string, Room> _rooms = new();
        private readonly Dictionary<long, Live> _lives = new();
        private long _seq = DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 1000;
        private readonly Timer _clock;

        public Backend(Catalogue cat, Options opt, TafServer taf)
        {
            _cat = cat;
            _opt = opt;
            _taf = taf;
            _clock = new Timer(_ => { lock (_lock) Tick(); }, null, 1000, 1000);
        }

        public static void Log(string s) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {s}");

        /// <summary>Answers one servant call: the reply packet carries the function's return code.</summary>
        public UniPacket Handle(UniPacket req, long uid)
        {
            JceStruct rsp = null;
            int ret;
            lock (_lock)
            {
                try
                {
                    (rsp, ret) = req.ServantName switch
                    {
                        "cloudgameui" => CloudGameUi(req),
                        "liveui" => LiveUi(req),
                        "onlineui" => OnlineUi(req),
                        "commui" => CommUi(req),
                        "huyauserui" => HuyaUserUi(req),
                        "wupui" => WupUi(req),
                        "configui" => ConfigUi(req),
                        _ => Unknown,
                    };
                }
                catch (Exception e)
                {
                    Log($"{req.ServantName}.{req.FuncName} failed: {e.Message}");
                    (rsp, ret) = (null, -2);
                }
            }
            Log($"req uid={uid} {req.ServantName}.{req.FuncName} ret={ret}");
            var r = WupHelper.MakeupPacket(Fill(rsp), req.ServantName, req.FuncName);
            r.RequestId = req.RequestId;
            r.Ret = ret;
            return r;
        }

        private static readonly (JceStruct, int) Unknown = (null, -1);

        private static T Req<T>(UniPacket p) => WupHelper.PacketToResp<T>(p);

        /// <summary>Fills every null list, map, string and struct so that the client can read each field.</summary>
        private static T Fill<T>(T o)
        {
            if (o is IList list)
                foreach (var x in list) Fill(x);
            if (o is not JceStruct)
                return o;
            foreach (var p in o.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                var v = p.GetValue(o);
                if (v == null && (p.PropertyType == typeof(string) || p.PropertyType.IsClass))
                    p.SetValue(o, v = p.PropertyType == typeof(string) ? "" : Activator.CreateInstance(p.PropertyType));
                Fill(v);
            }
            return o;
        }

        private void Push(long uid, int id, JceStruct s)
        {
            var os = new JceOutputStream();
            Fill(s).WriteTo(os);
            int n = _taf.Push(uid, id, os.ToByteArray());
            Log($"push {id} {s.GetType().Name} -> uid={uid} ({n} connection(s))");
        }

        private string NewId() => Guid.NewGuid().ToString("N");

        private User U(long uid)
        {
            if (!_users.TryGetValue(uid, out var u))
            {
                var d = _cat.users.FirstOrDefault(x => x.uid == uid) ?? new UserData { uid = uid };
                _users[uid] = u = new User
                {
                    Uid = uid,
                    Nick = d.nick != "" ? d.nick : $"玩家{uid % 100000}",
                    Avatar = _cat.Abs(d.avatar != "" ? d.avatar : $"/img/avatar{uid % 8}"),
                    PlayTime = d.play_time >= 0 ? d.play_time : _cat.default_play_time,
                    Verified = d.verified,
                };
            }
            return u;
        }

        private long TrialLeft(User u, GameData g) => u.Trial.TryGetValue(g.id, out var t) ? t : g.trial_seconds;

        private Room RoomOf(long uid) => _rooms.Values.FirstOrDefault(r => r.Uid == uid);

        private int Free => _opt.Machines - _rooms.Count - _grants.Count;

        private CloudGameQueuePushInfo Info(QueueEntry e, GameQueueState status) => new CloudGameQueuePushInfo
        {
            iStatus = (int)status,
            iRank = e.Rank,
            lRemainTime = status == GameQueueState.Normal ? Math.Max(0, (long)(e.Expires - DateTime.Now).TotalSeconds) : 0,
            lUid = e.Uid,
            sGameId = e.GameId,
            sQueueSessionId = e.Session,
            sZenteRixUA = e.Tid.sZenteRixUA,
        };

        private void PushQueue(QueueEntry e, GameQueueState status) =>
            Push(e.Uid, 1032002, new CloudGameQueueNotice { tCloudGameQueuePushInfo = Info(e, status) });

        /// <summary>Holds a free machine for the entry under a new session until it starts or the grant expires.</summary>
        private void Grant(QueueEntry e)
        {
            e.Session = NewId();
            e.Rank = 0;
            e.Expires = DateTime.Now.AddSeconds(GrantSeconds);
            _grants.Add(e);
        }

        /// <summary>Gives free machines to the first waiting users and tells the others their new rank.</summary>
        private void Promote()
        {
            while (Free > 0 && _queue.Count > 0)
            {
                var e = _queue[0];
                _queue.RemoveAt(0);
                Grant(e);
                PushQueue(e, GameQueueState.Normal);
            }
            for (int i = 0; i < _queue.Count; i++)
            {
                if (_queue[i].Rank == i + 1) continue;
                _queue[i].Rank = i + 1;
                PushQueue(_queue[i], GameQueueState.InQueue);
            }
        }

        private void StopRoom(Room r, CloudGameEventType? why, string msg)
        {
            _rooms.Remove(r.Id);
            _ = r.Peer?.Close();
            if (r.Played > 0)
            {
                U(r.Uid).Archives.Add(new GameArchive
                {
                    lArchiveId = ++_seq, lCreationTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    iArchiveSize = (int)Math.Min(int.MaxValue, 4096 + r.Played * 1024), sArchiveKey = $"{r.Uid}/{r.GameId}/{_seq}", sGameId = r.GameId,
                });
            }
            Log($"room {r.Id} of uid={r.Uid} stopped after {r.Played} s: {msg}");
            if (why != null)
                Push(r.Uid, 1032001, new CloudGameEventNotify { iEvent = (int)why, sMessage = msg, sRoomId = r.Id });
            Promote();
        }

        private void EndLive(User u)
        {
            long id = u.Live.Id;
            u.Live = null;
            Push(u.Uid, 8001, new EndLiveNotice { lLiveId = id });
        }

        private void PushLimit(User u, int status, long trial) =>
            Push(u.Uid, 1032004, new CloudGameTimeLimitNotice { iLimitStatus = status, lAvailableTime = u.PlayTime, lTrialTime = trial });

        /// <summary>
        /// Once a second: running rooms spend play time (and trial time), silent queue entries, grants, rooms and lives end.
        /// The client's own countdown ends a trial; its room stops only if the client has not stopped it after a grace.
        /// </summary>
        private void Tick()
        {
            var now = DateTime.Now;
            foreach (var r in _rooms.Values.ToList())
            {
                if ((now - r.Beat).TotalSeconds > RoomTimeout)
                {
                    StopRoom(r, CloudGameEventType.Offline, "心跳超时");
                    continue;
                }
                var u = U(r.Uid);
                var g = _cat.Game(r.GameId);
                if (g.trial != 0 && TrialLeft(u, g) <= 0)
                {
                    if (++r.TrialOverSeconds > TrialGrace)
                        StopRoom(r, null, "试玩时间用尽");
                    continue;
                }
                r.Played++;
                u.PlayTime = Math.Max(0, u.PlayTime - 1);
                long trial = g.trial != 0 ? u.Trial[g.id] = TrialLeft(u, g) - 1 : 0;
                long left = g.trial != 0 ? Math.Min(trial, u.PlayTime) : u.PlayTime;
                if (u.PlayTime <= 0)
                {
                    PushLimit(u, 3, trial);
                    StopRoom(r, null, "时长用尽");
                }
                else if (left <= 600 && (!r.LimitPushed || left % 60 == 0 || left == 30))
                {
                    r.LimitPushed = true;
                    PushLimit(u, 1, trial);
                }
            }
            foreach (var e in _queue.Where(e => (now - e.Beat).TotalSeconds > QueueTimeout).ToList())
            {
                _queue.Remove(e);
                PushQueue(e, GameQueueState.GameTimeout);
            }
            _grants.RemoveAll(e => now > e.Expires);
            foreach (var u in _users.Values.Where(u => u.Live != null && (now - u.Live.Beat).TotalSeconds > LiveTimeout).ToList())
                EndLive(u);
            Promote();
        }

        /// <summary>Binds a proxy connection to its room; null when there is no such room.</summary>
        public Room Login(string roomId, WsPeer peer)
        {
            lock (_lock)
            {
                if (roomId == null || !_rooms.TryGetValue(roomId, out var r)) return null;
                if (r.Peer != null && r.Peer != peer) _ = r.Peer.Close();
                r.Peer = peer;
                return r;
            }
        }

        public bool HasArchive(Room r, string archiveId)
        {
            lock (_lock)
                return long.TryParse(archiveId, out var id) && U(r.Uid).Archives.Any(a => a.lArchiveId == id && a.sGameId == r.GameId);
        }

        public int PlugPad(Room r)
        {
            lock (_lock)
            {
                if (r.Pads.Count >= MaxPads) return 0;
                r.Pads.Add(++r.NextPad);
                return r.NextPad;
            }
        }

        public bool UnplugPad(Room r, int id)
        {
            lock (_lock)
                return r.Pads.Remove(id);
        }

        public const string Help = "commands: chat <uid> <nick> <text> | viewers <uid> <n> | offline <uid> | endlive <uid> | playtime <uid> <seconds>";

        /// <summary>A console line: sends a push to a user or changes the user's state.</summary>
        public void Command(string line)
        {
            var a = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length < 2 || !long.TryParse(a[1], out long uid))
            {
                Log(Help);
                return;
            }
            lock (_lock)
            {
                var u = U(uid);
                switch (a[0])
                {
                    case "chat" when a.Length == 4:
                        Push(uid, 1400, new MessageNotice { tUserInfo = new MessageSenderInfo { lUid = a[2].Aggregate(17L, (h, c) => h * 31 + c) & 0xFFFFFFFFFF, sNickName = a[2] }, sContent = a[3], iShowMode = 0 });
                        break;
                    case "viewers" when a.Length == 3 && int.TryParse(a[2], out int n):
                        if (u.Live != null)
                            u.Live.Peak = Math.Max(u.Live.Peak, u.Live.Viewers = n);
                        Push(uid, 8006, new AttendeeCountNotice { iAttendeeCount = n });
                        break;
                    case "offline" when RoomOf(uid) != null:
                        StopRoom(RoomOf(uid), CloudGameEventType.Offline, "服务器下线");
                        break;
                    case "endlive" when u.Live != null:
                        EndLive(u);
                        break;
                    case "playtime" when a.Length == 3 && long.TryParse(a[2], out long s):
                        u.PlayTime = s;
                        Log($"uid={uid} play time {s} s");
                        break;
                    default:
                        Log("not done (no such room or live, or bad arguments). " + Help);
                        break;
                }
            }
        }
    }
}
