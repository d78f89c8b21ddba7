/*
 * Holds the client configuration and the channel to the back end. LoadConfig replaces the static
 * AppConfig from a JSON file, and Start connects NetService to the configured host and port. Push
 * messages from NetService are passed out by ID to registered handlers, each optionally guarded by
 * a gate checked per message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ZenterixFX.Log;
using ZenterixFX.NetService;
using ZenterixFX.NetService.Net;

namespace CP.MsgMgr
{
    /// <summary>
    /// 客户端配置, 从exe旁边的 appconfig.json 读取
    /// </summary>
    public class AppConfigInfo
    {
        /// <summary>
        /// These are public fields, not properties, which is why LoadConfig turns on IncludeFields;
        /// their names must match the JSON keys exactly.
        /// </summary>
        public string server_host = "";
        public int server_port = 0;
        public bool use_new_gateway;
        public bool test_env;
        public bool show_top_info;
        public bool custom_game_id;
        public bool export_mouse;
        public int still_time;
    }

    /// <summary>
    /// 与后台的消息通道: 请求, 推送, 配置
    /// </summary>
    public class MsgServer
    {
        private static readonly Lazy<MsgServer> _lazy = new Lazy<MsgServer>(() => new MsgServer());

        public static MsgServer Instance => _lazy.Value;

        public static AppConfigInfo AppConfig { get; private set; } = new AppConfigInfo();

        public event Action AppEndEvent;

        public bool bTestEnv => AppConfig.test_env;

        public string m_sAppVersion => CenterInfo.Instance.sAppVersion;

        public ZENTERIX.UserId m_UserId => CenterInfo.Instance.UserId();

        private readonly object _pushLock = new object();
        /// <summary>
        /// Maps a push ID to its handlers in registration order, each paired with an optional gate.
        /// </summary>
        private readonly Dictionary<int, List<Tuple<Action<List<byte>>, Func<bool>>>> _pushHandlers =
            new Dictionary<int, List<Tuple<Action<List<byte>>, Func<bool>>>>();

        private MsgServer()
        {
            // Subscribed only once, because the constructor runs only through the lazy singleton.
            NetService.Instance.PushEvent += _onPush;
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        public static void LoadConfig(string path)
        {
            try
            {
                // A missing file keeps the current config; a JSON null yields defaults, and a read
                // or parse error is logged and keeps the current config.
                if (File.Exists(path))
                {
                    AppConfig = JsonSerializer.Deserialize<AppConfigInfo>(File.ReadAllText(path),
                        new JsonSerializerOptions { IncludeFields = true }) ?? new AppConfigInfo();
                }
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("load config failed: " + e.Message);
            }
        }

        /// <summary>
        /// 连接后台
        /// </summary>
        public void Start()
        {
            NetService.Instance.Connect(AppConfig.server_host, AppConfig.server_port);
        }

        public void Req(TafReq tafReq)
        {
            NetService.Instance.Req(tafReq);
        }

        public void RegisterPush(int id, Action<List<byte>> handler, Func<bool> gate = null)
        {
            lock (_pushLock)
            {
                if (!_pushHandlers.TryGetValue(id, out var list))
                {
                    list = new List<Tuple<Action<List<byte>>, Func<bool>>>();
                    _pushHandlers[id] = list;
                }
                // The same handler can be added more than once and then runs once per entry.
                list.Add(Tuple.Create(handler, gate));
            }
        }

        public void UnRegisterPush(int id, Action<List<byte>> handler)
        {
            lock (_pushLock)
            {
                if (_pushHandlers.TryGetValue(id, out var list))
                {
                    // Removes every entry with an equal delegate, whatever its gate; an emptied
                    // list stays in the dictionary.
                    list.RemoveAll(it => it.Item1 == handler);
                }
            }
        }

        private void _onPush(int id, List<byte> data)
        {
            List<Tuple<Action<List<byte>>, Func<bool>>> handlers;
            lock (_pushLock)
            {
                if (!_pushHandlers.TryGetValue(id, out var list))
                {
                    return;
                }
                // The list is copied under the lock and the handlers run outside it, so a handler
                // can register or unregister without changing the list being iterated.
                handlers = new List<Tuple<Action<List<byte>>, Func<bool>>>(list);
            }
            foreach (var it in handlers)
            {
                // A handler or gate that throws is logged, and the remaining handlers still run.
                try
                {
                    if (it.Item2 == null || it.Item2())
                    {
                        it.Item1(data);
                    }
                }
                catch (Exception e)
                {
                    Logging.Impl.Exception($"push {id} handler failed: {e.Message}");
                }
            }
        }

        /// <summary>
        /// 程序退出
        /// </summary>
        public void AppEnd()
        {
            AppEndEvent?.Invoke();
        }
    }
}
