/*
 * Keeps one shared view model that, after each login, asks the server for the user's profile and
 * copies the nickname, avatar and platform ID into the shared UserInfo. The constructor subscribes
 * to login and logout events and to a dispatcher message. Each of these ends the reporting session
 * and starts a new one, using the current uid, or 0 on logout. A profile reply is used only if it
 * succeeded and its context matches the uid given by that login event. The first reply sends the
 * login report after a five-second timer, and later replies send it at once.
 */
using CP.MainFrame.Module.Public.Model;
using CP.MsgMgr;
using CP.MsgMgr.Login;
using CP.MsgMgr.Model;
using CP.MsgMgr.Utility;
using ZENTERIX;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using ZenterixFX.NetService.Net;
using ZenterixFX.Report;
using ZenterixFX.UILibrary.Helper;
using System;
using System.Timers;
using Wup;

namespace CP.MainFrame.Module.My.ViewModel
{
    /// <summary>
    /// 类UserInfoVM 的描述
    /// </summary>
    class UserInfoVM : ViewModelBase
    {
        private static readonly Lazy<UserInfoVM> lazy = new Lazy<UserInfoVM>(() => new UserInfoVM());

        /// <summary>
        /// Reading lazy.Value here builds the instance during static initialisation, so the
        /// constructor and its subscriptions run once, the first time the type is touched.
        /// </summary>
        public static UserInfoVM Instance = lazy.Value;
        /// <summary>
        /// Reads through CenterInfo on each access, so the profile fields written below land in the
        /// shared user object.
        /// </summary>
        public UserInfo Info => CenterInfo.Instance.UserInfo;

        private long _lUid;
        public long lUid
        {
            get { return _lUid; }
            set { Set(nameof(lUid), ref _lUid, value); }
        }

        /// <summary>
        /// System.Timers raises Elapsed on a pool thread and repeats by default, so the handler
        /// stops it to make it fire once.
        /// </summary>
        readonly Timer _delayReportTimer = new Timer(5000);
        private bool _bFirst = true;

        private UserInfoVM()
        {
            try
            {
                initAction();
                _delayReportTimer.Elapsed += _onDelayReportElapsed;
            }
            catch { }
        }

        /// <summary>
        /// 上报登录
        /// </summary>
        private void _reportLogin()
        {
            // The uid is read when the report is sent, not captured at login.
            var request = new LoginClientRC
            {
                uid = $"{CenterInfo.Instance.UserInfo.lCurUid}",
                login_time = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}",
                platform = "pc"
            };
            HiiseeReport.SendWithParams("sys/login/acount/login_client", request, "用户账号登录平台");
        }

        private void _onDelayReportElapsed(object sender, ElapsedEventArgs e)
        {
            _delayReportTimer.Stop();

            // Skips the report if the user logged out during the five-second delay.
            if (CenterInfo.Instance.UserInfo.lCurUid == 0) return;

            _reportLogin();
        }

        private void initAction()
        {
            try
            {
                LoginImpl.Instance.EventLoginSuccess += OnLoginSuccess;
                LoginImpl.Instance.EventLogout += OnLogout;

                // When the report module announces it has started, the session restarts under the
                // current uid.
                ThDispatcher.Current.Register(typeof(ReportModuleInited).ToString(), (obj) =>
                {
                    ReportProxy.HiiseeEndUp();
                    ReportProxy.HiiseeStartUp(CenterInfo.Instance.UserId(false).lUid);
                });
            }
            catch { }
        }

        private void OnLogout(long uid)
        {
            lUid = 0;

            ReportProxy.HiiseeEndUp();
            // Restarting with 0 keeps reporting going with no signed-in user.
            ReportProxy.HiiseeStartUp(0);
        }

        private void OnLoginSuccess(long uid)
        {
            try
            {
                var tId = CenterInfo.Instance.UserId(false);
                var reqStruct = new GetUserProfileReq
                {
                    tId = tId,
                    lUid = tId.lUid
                };
                // reqContext carries the uid that was sent, so the reply can be checked against
                // this login's uid.
                var netReq = new TafReq
                {
                    reqPack = WupHelper.MakeupPacket(reqStruct, "huyauserui", "getUserProfile"),
                    reqContext = tId.lUid
                };
                netReq.OnCallRsp += (netRsp) =>
                {
                    try
                    {
                        if (netRsp == null || netRsp.iSuccess != 0)
                        {
                            Logging.Impl.Error("Get Profile Failed");
                            return;
                        }

                        UniPacket uniRspPack = netRsp.retPack;

                        object reqContex = netRsp.reqContext;
                        if (uniRspPack == null || reqContex == null)
                        {
                            return;
                        }

                        // Drops the reply when the uid that was sent differs from the uid passed
                        // to this handler.
                        if ((long)reqContex != uid)
                        {
                            return;
                        }

                        var respStruct = WupHelper.PacketToResp<GetUserProfileRsp>(uniRspPack);
                        if (respStruct == null)
                        {
                            return;
                        }
                        Info.sNick = respStruct.tUserProfile.tUserBase.sNickName;
                        Info.sAvatar = respStruct.tUserProfile.tUserBase.sAvatarUrl;
                        string sZenterixId = respStruct.tUserProfile.tUserBase.sZenterixId;
                        // An empty value or "0" counts as no ID and keeps the previous sZenterixId.
                        if (!string.IsNullOrEmpty(sZenterixId) && sZenterixId != "0")
                        {
                            Info.sZenterixId = sZenterixId;
                        }
                        Logging.Impl.Info($"Login Success=> sNick:{Info.sNick}, ZenterixID:{Info.sZenterixId}, UID:{uid}");

                        // Only the first profile reply since startup is delayed; every later login
                        // reports immediately.
                        if (_bFirst)
                        {
                            _delayReportTimer.Start();
                            _bFirst = false;
                        }
                        else
                        {
                            _reportLogin();
                        }
                    }
                    catch { }
                };
                // The request returns before the reply arrives, so the session restart below does
                // not wait for the profile.
                MsgServer.Instance.Req(netReq);

                ReportProxy.HiiseeEndUp();
                ReportProxy.HiiseeStartUp(CenterInfo.Instance.UserInfo.lCurUid);
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
        }
    }
}
