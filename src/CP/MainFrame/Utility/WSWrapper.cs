/*
 * WebSocket client that treats each binary message as one packet. Connect starts a background task
 * that connects and then receives until the socket closes; Close sends a close frame and cancels
 * the token, which ends that loop. Events are raised on thread-pool threads. _ws and _cts always
 * refer to the latest connection.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using ZenterixFX.Log;

namespace CP.MainFrame.Utility
{
    /// <summary>
    /// WebSocket客户端, 一个二进制消息为一个包
    /// </summary>
    internal class WSWrapper
    {
        private ClientWebSocket _ws;
        private CancellationTokenSource _cts;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        public event Action ConnectedEvent;
        public event Action ConnectFailedEvent;
        public event Action<bool> ClosedEvent;
        public event Action<byte[]> ReceiveDataEvent;

        public void Connect(string uri)
        {
            // Each call creates a new socket and token and replaces the previous ones without
            // closing them; the task compares against _ws to tell whether it is still current.
            var ws = new ClientWebSocket();
            var cts = new CancellationTokenSource();
            _ws = ws;
            _cts = cts;
            Task.Run(async () =>
            {
                try
                {
                    await ws.ConnectAsync(new Uri(uri), cts.Token);
                }
                catch (Exception e)
                {
                    Logging.Impl.Error($"ws connect {uri} failed: {e.Message}");
                    // A failure is reported only if no later Connect or Close has replaced this
                    // socket.
                    if (_ws == ws)
                    {
                        ConnectFailedEvent?.Invoke();
                    }
                    return;
                }
                ConnectedEvent?.Invoke();
                await _receiveLoop(ws, cts);
            });
        }

        private async Task _receiveLoop(ClientWebSocket ws, CancellationTokenSource cts)
        {
            // A message longer than 64 KB is gathered in ms across reads until EndOfMessage; a 150
            // KB message needs at least three reads.
            var buffer = new byte[64 * 1024];
            bool normal = false;
            try
            {
                while (true)
                {
                    using (var ms = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), cts.Token);
                            if (result.MessageType == WebSocketMessageType.Close)
                            {
                                normal = true;
                                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                                return;
                            }
                            ms.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);
                        ReceiveDataEvent?.Invoke(ms.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                // An exception counts as a normal end only when Close cancelled the token, so only
                // unexpected failures are logged.
                normal = cts.IsCancellationRequested;
                if (!normal)
                {
                    Logging.Impl.Error("ws receive failed: " + e.Message);
                }
            }
            finally
            {
                // On every exit path the socket is disposed and ClosedEvent reports whether the
                // end was normal.
                ws.Dispose();
                ClosedEvent?.Invoke(normal);
            }
        }

        public void SendRaw(byte[] data)
        {
            var ws = _ws;
            if (ws == null || ws.State != WebSocketState.Open)
            {
                throw new InvalidOperationException("ws not connected");
            }
            // ClientWebSocket allows only one send at a time, so sends from different threads are
            // serialized here, and the caller blocks until the frame is sent.
            _sendLock.Wait();
            try
            {
                ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, _cts.Token).GetAwaiter().GetResult();
            }
            finally
            {
                _sendLock.Release();
            }
        }

        /// <summary>
        /// 未连接时调用也安全
        /// </summary>
        public void Close()
        {
            var ws = _ws;
            var cts = _cts;
            // Clearing the fields first makes later SendRaw calls throw and keeps a pending
            // connect from reporting failure.
            _ws = null;
            _cts = null;
            if (ws == null)
            {
                return;
            }
            try
            {
                if (ws.State == WebSocketState.Open)
                {
                    // Waits at most one second for the close frame and ignores any error, then
                    // cancels the token to end the receive loop.
                    ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
                }
            }
            catch (Exception)
            {
            }
            cts?.Cancel();
        }
    }
}
