/*
 * Drives the start-progress dialog and the resume popup for one game operation, passing the user's
 * choices to the IGameOpration state machine given to the constructor. Both dialogs use this
 * object as DataContext and bind to Description, CloseName, GameName and GameImage. StartGame
 * dequeues and requests a start, and UpdateGameStartResult shows each start reply and closes the
 * start dialog on success. The stop, resume and cancel paths call the operation first and then
 * send a telemetry report.
 */
using CP.MainFrame.Module.Game.Interface;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Public.ViewModel;
using CP.MainFrame.Utility;
using ZenterixFX.Dispatcher;
using ZenterixFX.UILibrary.Helper;
using System.Windows;

namespace CP.MainFrame.Module.Hall.ViewModel
{
    /// <summary>
    /// 游戏启停进度类视图逻辑（取消启停游戏和恢复游戏操作与游戏操作状态机交互）
    /// </summary>
    internal class StartVm : ViewModelBase
    {
        /// <summary>
        /// _resumePopup and _startDlg are only assigned inside InvokeOnUIAsync callbacks, on the UI
        /// thread.
        /// </summary>
        private ResumeGamePopup _resumePopup;
        /// <summary>
        /// 操作状态机
        /// </summary>
        private readonly IGameOpration _op;

        public StartVm(IGameOpration op)
        {
            _op = op;
        }
        /// <summary>
        /// 状态机出队列
        /// </summary>
        public void StartGame()
        {

            _op.Dequeue();
            _op.StartReq();
            // While starting, the button reads as cancel; UpdateGameStartResult later switches it
            // to close.
            ChangeUiContent("游戏启动中...", "取消");
        }
        /// <summary>
        /// 取消启动游戏（有可能放弃恢复游戏）
        /// </summary>
        public void StopGame()
        {
            // Reports lifecycle status 1041; ResumeGame sends 1040 through the same call. Every
            // GetGameInfo() is followed by ?., so a null game info sends nulls and recovery 0
            // instead of throwing.
            _op.Stop(StopReason.UserCanceledResumeGame, true);
            TSDBReportHelper.GameLifeSpanStatusReport(_op.GetGameInfo()?.tShowInfo.sGameId, _op.GetGameInfo()?.tShowInfo.sSessionId,
                _op.GetGameInfo()?.tRunInfo.ServerIp, _op.GetGameInfo()?.tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_CancelRunningGame, 0, _op.GetGameInfo()?.tRunInfo.RoomId,
                _op.GetGameInfo()?.tRunInfo.GameIp, "");
        }
        /// <summary>
        /// 弹出恢复游戏弹窗
        /// </summary>
        public void ShowResumePopup()
        {
            // Name and image are set before the popup is created, so its bindings show them as
            // soon as it opens.
            GameImage = _op.GetGameInfo().tShowInfo.sUri;
            GameName = _op.GetGameInfo().tShowInfo.sGame;
            // ShowDialog is modal, so this queued UI callback does not finish until the popup
            // closes.
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                _resumePopup = new ResumeGamePopup();
                _resumePopup.Owner = Application.Current.MainWindow;
                _resumePopup.DataContext = this;
                _resumePopup.ShowDialog();
            });
        }

        /// <summary>
        /// 恢复游戏操作回调（否则进入提排队队逻辑流程）
        /// </summary>
        public void ResumeGame()
        {
            _op.Resume();
            TSDBReportHelper.GameLifeSpanStatusReport(_op.GetGameInfo()?.tShowInfo.sGameId, _op.GetGameInfo()?.tShowInfo.sSessionId, _op.GetGameInfo()?.tRunInfo.ServerIp, _op.GetGameInfo()?.tShowInfo.recovery ?? 0, GameLifespanEvent.EventKey_JoinRunningGame, 0, _op.GetGameInfo()?.tRunInfo.RoomId, _op.GetGameInfo()?.tRunInfo.GameIp, "");
        }
        /// <summary>
        /// 每次收到启动游戏回包后ui更新提示文本，如果启动成功就关闭弹窗
        /// </summary>
        public void UpdateGameStartResult(bool bStarted, string description)
        {
            // The text is updated for every reply, but the dialog closes only when bStarted is
            // true. The field is then cleared, so a later success does not try to close it again.
            ChangeUiContent(description, "关闭");
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                if (bStarted && _startDlg != null)
                {
                    _startDlg.Close();
                    _startDlg = null;
                }
            });
        }
        /// <summary>
        /// 取消启动游戏，直接退出弹窗
        /// </summary>
        /// <returns></returns>
        public bool CancelStartGame()
        {
            // 启动游戏中取消游戏需要给到游戏状态机，取消启动过程并回到待启动游戏状态
            _op.Stop(StopReason.UserCanceled,true);
            // Sends flow result 20001 after the stop. The method always returns true.
            TSDBReportHelper.GameFlowResultReport((int)GameFlowResult.USER_CANCEL_START, _op.GetGameInfo().tShowInfo.sGameId);
            return true;
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                Set(nameof(Description), ref _description, value);
            }
        }
        private string _closeName;
        public string CloseName
        {
            get { return _closeName; }
            set
            {
                Set(nameof(CloseName), ref _closeName, value);
            }
        }
        private string _gameName;
        public string GameName
        {
            get { return _gameName; }
            set
            {
                Set(nameof(GameName), ref _gameName, value);
            }
        }
        private string _gameImage;
        public string GameImage
        {
            get { return _gameImage; }
            set
            {
                Set(nameof(GameImage), ref _gameImage, value);
            }
        }
        /// <summary>
        /// ui交互，更新文本
        /// </summary>
        /// <param name="content"> 提示文本 </param>
        /// <param name="closeName"> 取消按钮文本 </param>
        private void ChangeUiContent(string content, string closeName = null)
        {
            Description = content;
            // A null or empty closeName leaves the current button text unchanged.
            if (!string.IsNullOrEmpty(closeName))
            {
                CloseName = closeName;
            }
        }
        private StartDialog _startDlg;
        internal void ShowStartDialog()
        {
            DispatcherHelper.InvokeOnUIAsync(() =>
            {
                // Application.Current?. leaves Owner null when there is no current application.
                _startDlg = new StartDialog { Owner = Application.Current?.MainWindow, DataContext = this };
                _startDlg.ShowDialog();
            });
        }
    }
}
