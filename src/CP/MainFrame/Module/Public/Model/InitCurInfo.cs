/*
 * Pairs a GameInfo with an Action<object> callback in two internal fields.
 */
using System;
using CP.MainFrame.Module.Game.Model;

namespace CP.MainFrame.Module.Public.Model
{
    /// <summary>
    /// 初始化订阅按钮数据
    /// </summary>
    class InitCurInfo
    {
        internal GameInfo info;
        internal Action<object> cb;
    }
}
