// Stand-in for the ZenterixFX framework's message buses: handlers keyed by the message's type name.
using System;
using System.Collections.Generic;
using System.Threading;
using ZenterixFX.Log;

namespace ZenterixFX.Dispatcher
{
    internal class HandlerTable
    {
        private readonly Dictionary<string, List<Action<object>>> _handlers = new Dictionary<string, List<Action<object>>>();

        public void Add(string key, Action<object> handler)
        {
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(key, out var list))
                    _handlers[key] = list = new List<Action<object>>();
                list.Add(handler);
            }
        }

        /// <summary>Hands msg to each handler under its type name through deliver.</summary>
        public void Post(object msg, Action<Action> deliver)
        {
            if (msg == null) return;
            Action<object>[] handlers;
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(msg.GetType().ToString(), out var list)) return;
                handlers = list.ToArray();
            }
            foreach (var handler in handlers)
                deliver(() =>
                {
                    try { handler(msg); }
                    catch (Exception e) { Logging.Impl.Exception("message handler " + msg.GetType(), e); }
                });
        }
    }

    /// <summary>Delivers posted messages on the UI thread.</summary>
    public class UIDispatcher
    {
        public static UIDispatcher Instance { get; } = new UIDispatcher();

        private readonly HandlerTable _table = new HandlerTable();

        public void Register(string key, Action<object> handler, object owner = null) => _table.Add(key, handler);

        public void PostMessage(object msg) => _table.Post(msg, DispatcherHelper.InvokeOnUIAsync);
    }

    /// <summary>Delivers posted messages on a worker thread.</summary>
    public class ThDispatcher
    {
        public static ThDispatcher Current { get; } = new ThDispatcher();

        private readonly HandlerTable _table = new HandlerTable();

        public void Register(string key, Action<object> handler, object owner = null) => _table.Add(key, handler);

        public void PostMessage(object msg) => _table.Post(msg, action => ThreadPool.QueueUserWorkItem(_ => action()));
    }
}
