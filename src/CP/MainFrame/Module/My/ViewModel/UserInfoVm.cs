/*
 * Singleton view model for the signed-in user's profile and remaining play time. On login success
 * it fetches the profile and writes the nickname, avatar and id into the shared
 * CenterInfo.UserInfo. It then sends a login report and restarts the Hiisee report session with
 * the current uid. Next it starts the daily sign and a play-time fetch; a successful sign triggers
 * a second fetch. Game end also refreshes the play time. Logout resets lUid and restarts reporting
 * with uid 0.
 */
using CP.MainFrame.Module.Game;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Remote;
using ZenterixFX.Dispatcher;
using ZenterixFX.UILibrary.Helper;
using System;


namespace CP.MainFrame.Module.My.ViewModel
{
    class UserInfoVm : ViewModelBase
    {
        /// <summary>
        /// This must come before Instance, because static field initializers run in text order.
        /// Reversed, lazy would still be null when Instance reads it, which would throw.
        /// </summary>
        private static readonly Lazy<UserInfoVm> lazy = new Lazy<UserInfoVm>(() => new UserInfoVm());

        /// <summary>
        /// Instance is a static field set to lazy.Value, so the singleton is built when the type is
        /// initialized, not on first use of Instance.
        /// </summary>
        public static UserInfoVm Instance = lazy.Value;

        /// <summary>
        /// Returns the shared CenterInfo object itself. Assignments through Info change that shared
        /// state, and this view model raises no change notification for them.
        /// </summary>
        public CP.MsgMgr.Model.UserInfo Info
        {
            get
            {
                return CP.MsgMgr.CenterInfo.Instance.UserInfo;
            }
        }

        private long _lUid;
        /// <summary>
        /// Within this class, lUid is only ever reset to 0, in OnLogout.
        /// </summary>
        public long lUid { get => _lUid; set => Set("lUid", ref _lUid, value); }

        private long _availableTimeMinutes;

        /// <summary>
        /// The minutes part of the remaining play time, from 0 to 59. The hours go in
        /// AvailableTimeHour.
        /// </summary>
        public long AvailableTimeMinutes { get => _availableTimeMinutes; set => Set("AvailableTimeMinutes", ref _availableTimeMinutes, value); }

        private long _availableTimeHour;

        public long AvailableTimeHour { get => _availableTimeHour; set => Set("AvailableTimeHour", ref _availableTimeHour, value); }

        /// <summary>
        /// A 5000 ms System.Timers.Timer, so Elapsed fires on a thread-pool thread rather than the
        /// UI thread.
        /// </summary>
        readonly System.Timers.Timer _delayReportTimer = new System.Timers.Timer(5000);


        private UserInfoVm()
        {
            try
            {
                // initAction catches its own exceptions, so the Elapsed handler below is always
                // attached.
                initAction();
                _delayReportTimer.Elapsed += _onDelayReportElapsed;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the login report with lCurUid as a string, the local time in yyyy-MM-dd HH:mm:ss
        /// form, and platform "pc".
        /// </summary>
        private void _reportLogin()
        {
            var loginInfo = new CP.MainFrame.Module.Public.Model.LoginClientRC()
            {
                uid = String.Format("{0}", CP.MsgMgr.CenterInfo.Instance.UserInfo.lCurUid),
                login_time = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now),
                platform = "pc"
            };
            CP.MsgMgr.Utility.HiiseeReport.SendWithParams("sys/login/acount/login_client", loginInfo, "用户账号登录平台");
        }

        /// <summary>
        /// Stops the timer first because it auto-resets, so the report is sent once. The report is
        /// skipped if lCurUid has dropped to 0 during the 5 second wait.
        /// </summary>
        void _onDelayReportElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _delayReportTimer.Stop();
            if (CP.MsgMgr.CenterInfo.Instance.UserInfo.lCurUid != 0)
            {
                _reportLogin();
            }
        }

        void initAction()
        {
            try
            {
                CP.MsgMgr.Login.LoginImpl.Instance.EventLoginSuccess += OnLoginSuccess;
                CP.MsgMgr.Login.LoginImpl.Instance.EventLogout += OnLogout;
                CP.MainFrame.Module.Game.Service.Instance.GameEnd += this.OnGameEnd;

                // Registers under the full type name of ReportModuleInited. When that message
                // arrives, the Hiisee session is restarted with the current user's uid.
                var regInit = typeof(CP.MsgMgr.Model.ReportModuleInited).ToString();
                ThDispatcher.Current.Register(regInit, (obj) =>
                {
                    ZenterixFX.Report.ReportProxy.HiiseeEndUp();
                    ZenterixFX.Report.ReportProxy.HiiseeStartUp(CP.MsgMgr.CenterInfo.Instance.UserId().lUid);
                });
            }
            catch
            {
            }

        }

        /// <summary>
        /// The uid argument is ignored. The session restarts with 0, meaning no signed-in user.
        /// </summary>
        private void OnLogout(long uid)
        {
            lUid = 0;
            ZenterixFX.Report.ReportProxy.HiiseeEndUp();
            ZenterixFX.Report.ReportProxy.HiiseeStartUp(0);
        }
        /// <summary>
        /// This is async void, so its exceptions are caught and logged here rather than returned to
        /// the event source.
        /// </summary>
        private async void OnLoginSuccess(long uid)
        {
            try
            {
                var tId = MsgMgr.CenterInfo.Instance.UserId();
                var rsp = (await huyauserui.getUserProfileAsync(new ZENTERIX.GetUserProfileReq() { tId = tId, lUid = tId.lUid })).rsp;

                // With no profile response, nothing below runs: no report, no sign and no
                // play-time fetch.
                if (rsp == null)
                {
                    return;
                }

                Info.sNick = rsp.tUserProfile.tUserBase.sNickName;
                Info.sAvatar = rsp.tUserProfile.tUserBase.sAvatarUrl;

                var zenterixId = rsp.tUserProfile.tUserBase.sZenterixId;
                // An empty id or "0" keeps the previous sZenterixId. For example, a response of
                // "0" leaves the last copied id unchanged.
                if (!String.IsNullOrEmpty(zenterixId) && zenterixId != "0")
                {
                    Info.sZenterixId = zenterixId;
                }
                ZenterixFX.Log.Logging.Impl.Info($"Login Success=> sNick:{Info.sNick}, ZenterixID:{Info.sZenterixId}, UID:{uid}");

                // The first login in the process is reported after the 5 second timer. Later
                // logins report at once. _bFirst is never set back to true.
                if (_bFirst)
                {
                    _delayReportTimer.Start();
                    _bFirst = false;
                }
                else
                {
                    _reportLogin();
                }
                ZenterixFX.Report.ReportProxy.HiiseeEndUp();
                ZenterixFX.Report.ReportProxy.HiiseeStartUp(CP.MsgMgr.CenterInfo.Instance.UserInfo.lCurUid);

                // Both calls are async void and run concurrently. A successful doSign calls
                // FetchUserAvailableTime again, so the time can be fetched twice per login.
                doSign();
                FetchUserAvailableTime();

            }
            catch (Exception e)
            {
                ZenterixFX.Log.Logging.Impl.Exception(e.Message);
            }
        }

        private bool _bFirst = true;

        private void OnGameEnd()
        {
            try
            {
                FetchUserAvailableTime();
            }
            catch (Exception e)
            {
                ZenterixFX.Log.Logging.Impl.Exception(e.Message);
            }
        }


        /// <summary>
        /// Treats lAvailableTime as seconds and splits it into hours and minutes, dropping leftover
        /// seconds. For example, 5430 becomes 90 minutes, which is 1 hour and 30 minutes.
        /// </summary>
        private async void FetchUserAvailableTime()
        {
            var result = await cloudgameui.getUserGamePrivilege(new ZENTERIX.GetCloudGameUserGamePrivilegeReq()
            {
                tId = MsgMgr.CenterInfo.Instance.UserId()
            });

            // Checks run in order: null result, failed transport (iSuccess not 0), then null
            // response. On any failure, only an error is logged and the shown values stay as they
            // were.
            if (result == null)
            {
                ZenterixFX.Log.Logging.Impl.Error("get user game privilege on null result");
            }
            else if (result.iSuccess != 0)
            {
                ZenterixFX.Log.Logging.Impl.Error($"get user game privilege net failed ==>{result.retCode}");
            }
            else if (result.rsp == null)
            {
                ZenterixFX.Log.Logging.Impl.Error($"get  on null response.");
            }
            else
            {
                ZenterixFX.Log.Logging.Impl.Info($"available time:{result.rsp.lAvailableTime}");
                this.AvailableTimeMinutes = (result.rsp.lAvailableTime / 60) % (60);
                this.AvailableTimeHour = (result.rsp.lAvailableTime / 60) / (60);
            }
        }
        private bool _signSuccess = false;

        /// <summary>
        /// Requests the sign with UserId(true). It returns early on a null result, a failed
        /// transport, or a non-zero retCode. A null rsp after those checks is only logged; the sign
        /// is still marked successful and play time is fetched.
        /// </summary>
        private async void doSign()
        {
            try
            {
                var result = await wupui.doSign(new ZENTERIX.CGSignCommReq()
                {
                    tId = MsgMgr.CenterInfo.Instance.UserId(true)
                });

                if (result == null)
                {
                    ZenterixFX.Log.Logging.Impl.Error("do sign on null result");
                    return;
                }
                if (result.iSuccess != 0)
                {
                    ZenterixFX.Log.Logging.Impl.Error($"do sign net failed ==>{result.retCode}");
                    return;
                }
                if (result.retCode != 0)
                {
                    ZenterixFX.Log.Logging.Impl.Error($"do sign failed on retCode ==>{result.retCode},message:{result.rsp?.sMsg}");
                    return;
                }
                if (result.rsp == null)
                {
                    ZenterixFX.Log.Logging.Impl.Error($"do sign on null response.");
                }
                _signSuccess = true;

                FetchUserAvailableTime();
            }
            catch (Exception e)
            {
                ZenterixFX.Log.Logging.Impl.Exception(e.Message);
            }
        }

    }
}
