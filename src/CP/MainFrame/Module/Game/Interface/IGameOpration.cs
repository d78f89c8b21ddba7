/*
 * Defines what a game session offers: queueing, starting, stopping and resuming, reading its info
 * and launch stamps, and sending protocol packs. A pack is sent either as a request paired with a
 * response id, whose bytes go to a callback, or as raw bytes.
 */
using System;
using CP.MainFrame.Module.Game.Model;

namespace CP.MainFrame.Module.Game.Interface
{
    internal interface IGameOpration
    {
        void Dequeue();
        void Enqueue();
        void Start(string queueSession = "");
        void StartReq();
        void Stop(StopReason reason, bool bNeedNetReq = true);
        void Resume();
        GameInfo GetGameInfo();
        GameTimeStatics GetGameTimeStatics();
        void SendProtocolPack(ProtocolId reqProtocolId, ProtocolId rspProtocolId, Wup.Jce.JceStruct pack, Action<byte[]> rspAct);
        void SendProtocolPack(ProtocolId protocolId, byte[] protocolBytes);
        void SendCommand(string command, string token, byte[] pack);
        bool IsConnected();
    }
}
