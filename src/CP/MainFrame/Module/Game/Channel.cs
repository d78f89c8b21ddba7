/*
 * Sends and receives cloud game packets over one websocket. Send methods wrap payloads in
 * WSCommand objects and add them to a blocking queue. A thread started in the constructor takes
 * them in FIFO order, wraps each in a CloudGamePacket, serializes it and sends it, until Disconnect
 * closes the queue at the game's end. Incoming bytes
 * are decoded and routed first to command push handlers by command name. Otherwise, non-"control"
 * packets go to one-shot handlers keyed by reply command, and "control" packets are unpacked into
 * a ProtocolPacket. That ProtocolPacket goes to protocol push handlers by id, or to one-shot
 * handlers keyed by request id. Connection state is an int flag set from websocket callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Utility;
using ZenterixFX.Log;
using System.Threading;

namespace CP.MainFrame.Module.Game
{
    /// <summary>
    /// One queued outgoing message. requestId is set only by SendProtocolPack and stays null for
    /// plain commands.
    /// </summary>
    internal class WSCommand
    {
        public string requestId { get; set; }
        public string command { get; set; }
        public string token { get; set; }
        public List<byte> packet { get; set; }
    };

    internal class Channel
    {
        public delegate void CGCommandPushDelegate(ZENTERIX.CloudGamePacket cgPack);

        public delegate void CGProtocolPushDelegate(byte[] packetBytes);

        #region Private Data Member

        private readonly WSWrapper _ws = new WSWrapper();
        private readonly BlockingCollection<WSCommand> _cmd_queue = new BlockingCollection<WSCommand>();

        /// <summary>
        /// Maps request id to a pending reply handler. Each handler is removed before it runs, so
        /// it fires at most once. Access is guarded by _dictProtocolLock.
        /// </summary>
        private readonly Dictionary<string, Action<byte[]>> _reqProtocolDict =
           new Dictionary<string, Action<byte[]>>();

        /// <summary>
        /// Keyed by the expected reply command, not by request, so only one pending handler per
        /// reply command can exist. A newer request for the same reply replaces the older handler.
        /// Guarded by _dictCmdLock.
        /// </summary>
        private readonly Dictionary<string, Action<ZENTERIX.CloudGamePacket>> _reqCmdDict =
            new Dictionary<string, Action<ZENTERIX.CloudGamePacket>>();

        /// <summary>
        /// Each key holds a multicast delegate, so every handler added for a key runs, in the order
        /// it was added.
        /// </summary>
        private readonly ConcurrentDictionary<string, CGCommandPushDelegate> _cmdPushActions =
            new ConcurrentDictionary<string, CGCommandPushDelegate>();

        private readonly ConcurrentDictionary<int, CGProtocolPushDelegate> _protocolPushActions =
            new ConcurrentDictionary<int, CGProtocolPushDelegate>();

        private readonly object _dictProtocolLock = new object();
        private readonly object _dictCmdLock = new object();

        /// <summary>
        /// 1 means connected and 0 means not. It is read and written only through Interlocked.
        /// </summary>
        private int _IsConnected = 0;
        #endregion

        public Channel()
        {
            _ws.ReceiveDataEvent += _onReceiveDataEvent;
            _ws.ClosedEvent += _onWSClosedEvent;
            _ws.ConnectedEvent += _onConnectedEvent;
            _ws.ConnectFailedEvent += _onWSConnectFailedEvent;
            var cmdQueueThread = new Thread(() =>
            {
                while (!_cmd_queue.IsCompleted)
                {
                    try
                    {
                        WSCommand wscmd;
                        // A timeout of -1 makes TryTake block until an item arrives or the queue
                        // is closed, so the loop waits rather than spinning.
                        if (_cmd_queue.TryTake(out wscmd, -1))
                        {
                            if (wscmd == null) continue;
                            if (_ws == null) continue;
                            var cmdPacket = new ZENTERIX.CloudGamePacket()
                            {
                                sCommand = wscmd.command,
                                sToken = wscmd.token,
                                packetBytes = wscmd.packet,
                                sRequestId = wscmd.requestId
                            };
                            // Any exception from serializing or sending falls into the empty
                            // catch. That command is dropped and the loop moves on to the next
                            // one.
                            _ws.SendRaw(JceSerialize.ToBytes(cmdPacket));
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }) { IsBackground = true };
            cmdQueueThread.Start();
        }

        internal event Action ConnectedEvent;

        internal event Action<bool> DisconnectedEvent;

        internal event Action ConnectFailedEvent;

        private void _onWSConnectFailedEvent()
        {
            Interlocked.Exchange(ref _IsConnected, 0);

            ConnectFailedEvent?.Invoke();
        }

        /// <summary>
        /// Logs any decode failure and returns null, which the receive handler reports as a receive
        /// failure.
        /// </summary>
        private static ZENTERIX.CloudGamePacket GetPacketFromBytes(byte[] packetDataBytes)
        {
            try
            {
                var inputStream = new Wup.Jce.JceInputStream(packetDataBytes);
                var gamePack = new ZENTERIX.CloudGamePacket();

                gamePack.ReadFrom(inputStream);
                return gamePack;
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception($"Translate Packet From Bytes Failed! exception=>{ex}");
            }

            return null;
        }
        internal static ZENTERIX.ProtocolPacket ExtractProtocolPacket(byte[] packetBytes)
        {
            try
            {
                var inputStream = new Wup.Jce.JceInputStream(packetBytes);
                var protocolPacket = new ZENTERIX.ProtocolPacket();

                protocolPacket.ReadFrom(inputStream);

                return protocolPacket;
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception($"Process Cloud Game Control Protocol Failed! exception=>{ex}");
            }

            return null;
        }

        public void AddCommandPush(string cmd, CGCommandPushDelegate action)
        {
            // A second registration for the same command is combined with the existing delegate
            // rather than replacing it.
            _cmdPushActions.AddOrUpdate(cmd, action, (s, actions) => actions + action);
        }

        public void AddProtocolPush(ProtocolId id, CGProtocolPushDelegate action)
        {
            _protocolPushActions.AddOrUpdate((int)id, action, (i, actions) => actions + action);
        }

        /// <summary>
        /// Precedence is: a command push handler, then a one-shot reply by command name for
        /// non-"control" packets. For "control" packets it is a protocol push handler by id, then a
        /// one-shot reply by request id.
        /// </summary>
        private void _onReceiveDataEvent(byte[] dataBytes)
        {
            var cgPack = GetPacketFromBytes(dataBytes);

            if (cgPack != null)
            {
                if (string.IsNullOrEmpty(cgPack.sCommand))
                {
                    return;
                }
                Logging.Impl.Debug("request id:" + cgPack.sRequestId);

                // When a push handler exists for a command, it takes every packet with that
                // command. A pending one-shot handler for the same command is then never resolved.
                if (_cmdPushActions.ContainsKey(cgPack.sCommand))
                {
                    _cmdPushActions[cgPack.sCommand]?.Invoke(cgPack);
                }
                else
                {
                    if (cgPack.sCommand != "control")
                    {
                        Action<ZENTERIX.CloudGamePacket> cmdRspAct = null;
                        // The handler is taken out under the lock but called outside it, so the
                        // lock is not held while the handler runs.
                        lock (_dictCmdLock)
                        {
                            if (_reqCmdDict.ContainsKey(cgPack.sCommand))
                            {
                                cmdRspAct = _reqCmdDict[cgPack.sCommand];
                                _reqCmdDict.Remove(cgPack.sCommand);
                            }
                        }
                        if (cmdRspAct != null)
                        {
                            cmdRspAct(cgPack);
                        }
                        return;
                    }

                    // A "control" packet with no payload cannot hold a ProtocolPacket and is
                    // dropped.
                    if (cgPack.packetBytes == null || cgPack.packetBytes.Count <= 0) return;

                    ZENTERIX.ProtocolPacket protocolPack = ExtractProtocolPacket(cgPack.packetBytes.ToArray());

                    bool bPushResult = false;
                    if (protocolPack != null)
                    {
                        // If a push handler for this protocol id exists, it receives the inner
                        // payload and no request reply is matched.
                        bPushResult = _protocolPushActions.ContainsKey(protocolPack.protocolId);
                        if (bPushResult == true)
                        {
                            _protocolPushActions[protocolPack.protocolId]?.Invoke(protocolPack.packetBytes.ToArray());
                        }
                    }

                    if ((bPushResult == true) || (cgPack.sCommand != "control"))
                        return;

                    // A payload that fails to decode, or that carries the heartbeat id 999, is
                    // never matched to a pending request.
                    if ((protocolPack == null) || (protocolPack.protocolId == (int)ProtocolId.PROTOCOL_COMMAND_HEART))
                        return;

                    Logging.Impl.Info($"request id:{cgPack.sRequestId}, protocol id:{protocolPack.protocolId}");

                    // Without a request id there is no key for _reqProtocolDict, so the reply is
                    // only logged.
                    if (string.IsNullOrEmpty(cgPack.sRequestId))
                    {
                        Logging.Impl.Debug($"request id is empty, protocol id ==> {protocolPack.protocolId}.");
                        return;
                    }

                    Action<byte[]> rspAct = null;
                    lock (_dictProtocolLock)
                    {
                        if (_reqProtocolDict.ContainsKey(cgPack.sRequestId))
                        {
                            rspAct = _reqProtocolDict[cgPack.sRequestId];
                            _reqProtocolDict.Remove(cgPack.sRequestId);
                        }
                    }
                    if (rspAct != null)
                    {
                        rspAct(protocolPack.packetBytes.ToArray());
                    }
                }
            } else
            {
                Logging.Impl.Error($"Receive Data Failed! dataBytes.Length={dataBytes.Length}");
            }
        }

        /// <summary>
        /// These overloads are fire-and-forget: they set no request id and register no reply
        /// handler.
        /// </summary>
        internal void SendCommand(string command, string token, Wup.Jce.JceStruct commandPacket)
        {
            var cmd = new WSCommand { command = command, token = token, packet = JceSerialize.ToBytes(commandPacket).ToList() };

            InsertPipeData(cmd);
        }
        internal void SendCommand(string command, string token, byte[] packet)
        {
            var cmd = new WSCommand { command = command, token = token, packet = packet.ToList() };

            InsertPipeData(cmd);
        }

        /// <summary>
        /// The reply handler is stored before the request is queued, so a fast reply can still find
        /// it.
        /// </summary>
        internal void SendCommand(string reqCmd, string token, Wup.Jce.JceStruct commandPacket, string rspCmd, Action<ZENTERIX.CloudGamePacket> rspAct)
        {
            lock (_dictCmdLock)
            {
                if (_reqCmdDict.ContainsKey(rspCmd))
                {
                    _reqCmdDict[rspCmd] = rspAct;
                }
                else
                {
                    _reqCmdDict.Add(rspCmd, rspAct);
                }
            }

            SendCommand(reqCmd, token, commandPacket);
        }

        /// <summary>
        /// Any exception from Add is swallowed, and the command is then silently lost.
        /// </summary>
        private void InsertPipeData(WSCommand wcmd)
        {
            try
            {
                _cmd_queue.Add(wcmd);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// The protocol bytes are wrapped in a ProtocolPacket and sent as a "control" command with
        /// an empty token. A null protocolBytes makes ToList throw in the caller.
        /// </summary>
        internal void SendProtocolPack(ProtocolId protocolId, string requestId, byte[] protocolBytes)
        {
            var cmd = new WSCommand
            {
                command = "control",
                token = "",
                requestId = requestId,
                packet = JceSerialize
                    .ToBytes(new ZENTERIX.ProtocolPacket()
                    {
                        protocolId = (int)protocolId,
                        packetBytes = protocolBytes.ToList()
                    }).ToList()
            };
            InsertPipeData(cmd);
        }

        /// <summary>
        /// Each call gets a new GUID request id, so Add never meets a duplicate key. The handler is
        /// removed only when a matching reply arrives.
        /// </summary>
        internal void SendProtocolPack(ProtocolId reqProtocolId, ProtocolId rspProtocolId, byte[] protocolBytes, Action<byte[]> rspAct)
        {
            var sRequestId = Guid.NewGuid().ToString();
            Logging.Impl.Info($"send protocol pack with request id ==> {sRequestId}, request id ==> {reqProtocolId}");
            lock (_dictProtocolLock)
            {
                _reqProtocolDict.Add(sRequestId, rspAct);
            }
            SendProtocolPack(reqProtocolId, sRequestId, protocolBytes);
        }

        internal void SendProtocolPack(ProtocolId reqProtocolId, ProtocolId rspProtocolId, Wup.Jce.JceStruct pack, Action<byte[]> rspAct)
        {
            SendProtocolPack(reqProtocolId, rspProtocolId, JceSerialize.ToBytes(pack), rspAct);
        }

        #region Call-backs

        private void _onConnectedEvent()
        {
            Interlocked.Exchange(ref _IsConnected, 1);

            ConnectedEvent?.Invoke();
        }

        private void _onWSClosedEvent(bool bNormalClose)
        {
            Interlocked.Exchange(ref _IsConnected, 0);
            DisconnectedEvent?.Invoke(bNormalClose);
        }

        #endregion Call-backs

        #region API Method

        /// <summary>
        /// Closes any existing connection first, so calling Connect again replaces the current
        /// socket rather than adding a second one.
        /// </summary>
        internal void Connect(string uri)
        {
            _ws.Close();
            _ws.Connect(uri);
        }

        /// <summary>
        /// Ends the channel: the sender thread stops, and later sends are dropped.
        /// </summary>
        internal void Disconnect()
        {
            _ws.Close();
            _cmd_queue.CompleteAdding();
        }

        internal bool IsConnected()
        {
            // Adding 0 through Interlocked is an atomic read of the flag.
            return (Interlocked.Add(ref _IsConnected, 0) == 1);
        }

        #endregion API Method
    }
}
