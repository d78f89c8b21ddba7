/*
 * Runs one helper browser proxy process and talks to it over a pipe endpoint. Initialize calls
 * StartProxy, which opens an EndPoint on a random channel name and launches the proxy executable
 * with that name as its argument. Packets sent before the pipe connects wait in a queue that
 * OnPipeConnected drains in order. When the pipe closes, StartProxy runs again on the UI
 * dispatcher with a fresh channel and process. Typed packets are wrapped with their protocol id
 * and Jce-serialized before sending.
 */
using System;
using System.Linq;
using Wup.Jce;

using System.Diagnostics;
using System.Windows;
using System.Collections.Concurrent;
using ZenterixFX.Log;
using CP.IPC;

namespace CP.MainFrame.Module.Public.Model
{
    ///监听数据 进程间通讯

    //利用管道及协议来完成.
    public sealed class CefWebViewManager
    {
        /// <summary>
        /// Values written into each packet's id field; Begin and End bound the real commands 1 to
        /// 3.
        /// </summary>
        public enum WebMgrProtocolID
        {
            eWebMgrProtocolID_Begin = 0,
            eWebMgrProtocolID_CreateBrowser = 1,
            eWebMgrProtocolID_CloseBrowser = 2,
            eWebMgrProtocolID_CloseAllBrowser = 3,  //关闭 所有浏览器.
            eWebMgrProtocolID_End = 4

        }

        public delegate void ProtocolEventDelegate(byte[] content);


        /// <summary>
        /// Holds serialized packets sent while the pipe is down until OnPipeConnected flushes them
        /// in FIFO order.
        /// </summary>
        private readonly BlockingCollection<byte[]> _packetQueue = new BlockingCollection<byte[]>();


        /// <summary>
        /// Keeps one multicast delegate per protocol id; AddProtocolAction combines a new handler
        /// with any handler already stored for that id.
        /// </summary>
        private readonly ConcurrentDictionary<int, ProtocolEventDelegate> _events = new ConcurrentDictionary<int, ProtocolEventDelegate>();

        private EndPoint _endPoint;
        private Process _cefProxy;

        private static readonly Lazy<CefWebViewManager> _value = new Lazy<CefWebViewManager>(() =>
        {
            return new CefWebViewManager();
        });

        public static CefWebViewManager Instance => _value.Value;

        public bool IsPipeConnected => _endPoint != null && _endPoint.IsConnected;

        private CefWebViewManager() { }

        private void OnPipeConnected(object sender, PipeConnectedEventArgs args)
        {
            try
            {
                Logging.Impl.Info($"on web view manager pipe connected id:{args.Pid}");

                while (_packetQueue.Count > 0)
                {
                    // Waits at most 10 ms for each item while draining the backlog.
                    _packetQueue.TryTake(out byte[] packetBytes, TimeSpan.FromMilliseconds(10));
                    SendProxyPacket(packetBytes);
                }
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }
        private void OnPipeMessage(object sender, PipeEventArgs args)
        {
            try
            {
                Logging.Impl.Info($"on web view manager pipe message length:{args.Len}");
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void OnPipeClosed(object sender, EventArgs args)
        {
            try
            {
                Logging.Impl.Info("on web view manager pipe closed");
                // The restart is queued on the UI dispatcher, so the new endpoint and process are
                // created there and not inside this close handler.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    StartProxy();
                });
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }

        private void AddProtocolAction(WebMgrProtocolID id, ProtocolEventDelegate act)
        {
            _events.AddOrUpdate((int)id, act, (i, acts) => { return (ProtocolEventDelegate)Delegate.Combine(acts, act); });
        }

        public void SendProxyPacket(byte[] body)
        {
            // Requires Initialize to have run, since _endPoint is assigned only in StartProxy.
            if (_endPoint.IsConnected)
            {
                _endPoint.AsyncSend(body);
            }
            else
            {
                _packetQueue.Add(body);
            }
        }

        public void SendProxyPacket(WebMgrProtocolID protocolId, byte[] packetBytes)
        {
            // For example, CloseAllBrowser with an empty array becomes a packet with id 3 and an
            // empty body list.
            var bodyMessage = new CefProxy.CefProxyPacket
            {
                id = (int)protocolId,
                body = packetBytes.ToList()
            };
            var bytes = JceSerialize.ToBytes(bodyMessage);
            SendProxyPacket(bytes);
        }

        public void Initialize()
        {
            StartProxy();
        }

        private bool StartProxy()
        {
            // Seeds from the low 32 bits of the current ticks. Next excludes its upper bound, so
            // the name takes a form like 123.456789.1234, with parts in 100-998, 100000-999998 and
            // 1000-9998.
            var rand = new Random((int)DateTime.Now.Ticks);
            var pipeChannel = $"{rand.Next(100, 999)}.{rand.Next(100000, 999999)}.{rand.Next(1000, 9999)}";

            _endPoint = new EndPoint(pipeChannel);
            _endPoint.ConnectedEvent += OnPipeConnected;
            _endPoint.ReadDataEvent += OnPipeMessage;
            _endPoint.CloseEvent += OnPipeClosed;

            _endPoint.Start();

            // 管道断开后重启时, 释放上一个代理进程的句柄
            _cefProxy?.Dispose();
            _cefProxy = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    FileName = AppDomain.CurrentDomain.BaseDirectory + @"\cef\ZenterixCefProxy.exe",
                    Arguments = "--pipe_channel=" + pipeChannel
                }
            };
            // Returns whether the process started; the endpoint is already listening, so the proxy
            // can connect as soon as it runs.
            return _cefProxy.Start();
        }

    }
}
