// Stands in for the pipe client inside the player and browser processes: joins CP.IPC.EndPoint by name; each message is a 4-byte little-endian length + payload.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Pipes;

namespace Stubs
{
    public sealed class PipeClient : IDisposable
    {
        private readonly NamedPipeClientStream _pipe;
        private readonly object _writeLock = new object();

        public PipeClient(string pipeName)
        {
            // Asynchronous: on Windows a blocking read would otherwise hold up writes from another thread
            _pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            _pipe.Connect(10000);
        }

        public void Send(byte[] data)
        {
            var frame = new byte[4 + data.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, data.Length);
            data.CopyTo(frame, 4);
            lock (_writeLock)
            {
                _pipe.Write(frame, 0, frame.Length);
            }
        }

        /// <summary>The next message; null once the pipe is closed.</summary>
        public byte[] Read()
        {
            try
            {
                var head = new byte[4];
                _pipe.ReadExactly(head);
                var data = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
                _pipe.ReadExactly(data);
                return data;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            _pipe.Dispose();
        }
    }
}
