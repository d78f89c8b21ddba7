/*
 * 命名管道的服务端: 子进程(播放器、浏览器)按管道名连进来.
 * 管道用字节模式, 每条消息自己分帧: 4 字节长度(小端) + 内容; 一次 AsyncSend 即一条消息.
 * 连上、收到数据、对端断开时分别发 ConnectedEvent、ReadDataEvent、CloseEvent(在管道线程上).
 * Close 之后可以再 Start.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;

namespace CP.IPC
{
    public class PipeConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// Zero when the client's process id could not be read.
        /// </summary>
        public int Pid { get; set; }
    }

    public class PipeEventArgs : EventArgs
    {
        public byte[] Data { get; set; }
        /// <summary>
        /// Always equals Data.Length, since Run sets both from the same header.
        /// </summary>
        public int Len { get; set; }
    }

    public class EndPoint
    {
        /// <summary>
        /// The name is passed to a new server stream on every Start, so a restart listens under the
        /// same name.
        /// </summary>
        private readonly string _pipeName;
        /// <summary>
        /// Guards _pipe, _sendQueue and _cts, which Start sets together and Release clears
        /// together.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Null whenever no session is live. Run compares its own pipe to this field to tell
        /// whether its session was already released.
        /// </summary>
        private NamedPipeServerStream _pipe;
        private BlockingCollection<byte[]> _sendQueue;
        private CancellationTokenSource _cts;

        public event EventHandler<PipeConnectedEventArgs> ConnectedEvent;
        public event EventHandler<PipeEventArgs> ReadDataEvent;
        public event EventHandler CloseEvent;

        public EndPoint(string pipeName)
        {
            _pipeName = pipeName;
        }

        public bool IsConnected
        {
            get
            {
                // Reading the field once means a concurrent Release that nulls it cannot cause a
                // null dereference between the check and the call.
                var pipe = _pipe;
                return pipe != null && pipe.IsConnected;
            }
        }

        // 未启动、已关闭或对端已断开
        public bool IsClosed => _pipe == null;

        public void Start()
        {
            lock (_lock)
            {
                if (_pipe != null) return;
                // Allows a single instance, so only one client can be connected in each session.
                _pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous);
                _sendQueue = new BlockingCollection<byte[]>();
                _cts = new CancellationTokenSource();
                // These locals pin this session's objects for Run, so a later Close or Start that
                // replaces the fields does not redirect a running loop.
                var pipe = _pipe;
                var queue = _sendQueue;
                var token = _cts.Token;
                Task.Run(() => Run(pipe, queue, token));
            }
        }

        public void Close()
        {
            lock (_lock)
            {
                if (_pipe == null) return;
                // Cancelling makes Run's pending wait or read throw. Run then finds _pipe changed
                // and returns without raising CloseEvent.
                Release();
            }
        }

        // 不阻塞, 按调用顺序发出
        public void AsyncSend(byte[] data)
        {
            lock (_lock)
            {
                // Holding the lock stops Add from racing CompleteAdding in Release. With no
                // session the queue is null and the data is dropped; before a client connects, the
                // data waits in the queue.
                _sendQueue?.Add(data);
            }
        }

        private void Release()
        {
            // Must run under _lock with a live session. It cancels first so pending awaits end,
            // then calls CompleteAdding so the writer's loop can finish, then disposes the pipe.
            _cts.Cancel();
            _sendQueue.CompleteAdding();
            _pipe.Dispose();
            _pipe = null;
            _sendQueue = null;
            _cts = null;
        }

        private async Task Run(NamedPipeServerStream pipe, BlockingCollection<byte[]> queue, CancellationToken token)
        {
            try
            {
                await pipe.WaitForConnectionAsync(token);
                ConnectedEvent?.Invoke(this, new PipeConnectedEventArgs { Pid = ClientPid(pipe) });
                // The writer starts only after a client connects, so messages queued earlier are
                // sent then, in order.
                new Thread(() => WriteLoop(pipe, queue)) { IsBackground = true }.Start();
                var head = new byte[4];
                while (true)
                {
                    await pipe.ReadExactlyAsync(head, token);
                    // For example, header bytes 05 00 00 00 give len 5, and the next five bytes
                    // become one message.
                    int len = BinaryPrimitives.ReadInt32LittleEndian(head);
                    // A zero length yields an empty message. A negative length throws here and
                    // ends the session the same way a disconnect does.
                    var data = new byte[len];
                    await pipe.ReadExactlyAsync(data, token);
                    ReadDataEvent?.Invoke(this, new PipeEventArgs { Data = data, Len = len });
                }
            }
            catch (Exception)
            {
                // 对端断开(读到结尾)或本端 Close
            }

            lock (_lock)
            {
                if (pipe != _pipe) return; // 本端已 Close 或已重启
                // Releasing here makes IsClosed true and lets Start open a fresh pipe.
                Release();
            }

            // Raised outside the lock, and only when the session ended on its own.
            CloseEvent?.Invoke(this, EventArgs.Empty);
        }

        private static void WriteLoop(NamedPipeServerStream pipe, BlockingCollection<byte[]> queue)
        {
            try
            {
                foreach (var data in queue.GetConsumingEnumerable())
                {
                    // For example, a 3-byte message becomes a 7-byte frame, 03 00 00 00 followed
                    // by the data, written in one call.
                    var frame = new byte[4 + data.Length];
                    BinaryPrimitives.WriteInt32LittleEndian(frame, data.Length);
                    data.CopyTo(frame, 4);
                    pipe.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                // 管道已断开, 由读线程报告
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeClientProcessId(SafePipeHandle pipe, out uint clientProcessId);

        private static int ClientPid(NamedPipeServerStream pipe)
        {
            if (!OperatingSystem.IsWindows()) return 0;
            // Returns zero when not on Windows or when the call fails.
            return GetNamedPipeClientProcessId(pipe.SafePipeHandle, out uint pid) ? (int)pid : 0;
        }
    }
}
