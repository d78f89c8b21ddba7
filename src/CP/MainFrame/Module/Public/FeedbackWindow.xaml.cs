/*
 * Collects a feedback report and sends it. The contact-number box accepts only ASCII digits,
 * whether typed or pasted. On submit, login, the number and the type selection are checked in that
 * order, and the first failure stops with an alert. The handler then builds a query string, starts
 * the request on a background task and closes the window without waiting. The request parses the
 * JSON reply and reports the outcome through ShowAlert.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using Newtonsoft.Json;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Utility;
using CP.MsgMgr;

namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// FeedbackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackWindow
    {
        public FeedbackWindow()
        {
            InitializeComponent();
            // 开启分层可使字体大小变化更流畅
            this.UseLayoutRounding = true;
            // When this window closes, the owner is brought back to the front so focus returns to
            // it.
            Closing += (sender, args) =>
            {
                Owner?.Activate();
            };
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void QQNumber_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text); //e.Handled如果为true，那么e.Text字符串就不会输入到textbox中
        }

        private bool IsTextAllowed(string text)
        {
            // Refuses the whole text if any character is outside '0' to '9', so pasting "12a" is
            // cancelled entirely; an empty string passes because the loop never runs.
            for (int i = text.Length - 1; i >= 0; i--)
            {
                var ch = text[i];
                if (ch < '0' || ch > '9')
                {
                    return false;
                }
            }
            return true;
        }

        private void QQNumber_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))//查看拷贝的数据是否能转换为字符串
            {
                String text = (String)e.DataObject.GetData(typeof(String));//获得拷贝的数据
                if (!IsTextAllowed(text))//查看文本框中的字符是否合法
                {
                    e.CancelCommand();//粘贴不合法的字符将会取消此次的操作
                }
            }
            else
            {
                e.CancelCommand();//不能转换为字符串的数据，将取消此次的操作
            }
        }

        private void OnClickCommitFeedback(object sender, RoutedEventArgs e)
        {
            string param;
            try
            {
                if (!CenterInfo.Instance.UserInfo.bLogined)
                {
                    ShowAlert("您还没有登录，请登录！");
                    return;
                }

                long result;
                // TryParse also rejects an empty box and digit strings beyond the Int64 range,
                // which the character filter does not stop; only the raw text is sent, not the
                // parsed value.
                if (!Int64.TryParse(QQNumber.Text, out result))
                {
                    ShowAlert("请输入正确的QQ号码");
                    return;
                }

                if (FeedbackType.SelectedIndex == -1)
                {
                    ShowAlert("请选择反馈类型");
                    return;
                }

                string sType = FeedbackType.SelectionBoxItem.ToString() ?? "Normal";

                // An empty description becomes "1", and the contact number is appended after an
                // '&'. Escaping the whole detail afterwards turns that '&' into %26, so the server
                // reads it as part of fbDetails rather than as a new parameter.
                string sDetail = ProblemDesc.Text.Length > 0 ? ProblemDesc.Text : "1";
                sDetail += "&联系方式:" + QQNumber.Text;
                // 对反馈内容做URL编码(&、#、+、%、=等)
                sDetail = Uri.EscapeDataString(sDetail);
                var ver = Assembly.GetEntryAssembly()?.GetName().Version.ToString();

                param = $"fbType={sType}&fbDetails={sDetail}&uid={CenterInfo.Instance.UserId().lUid}" +
                        $"&appVersion={ver}&appId={AppId}&deviceType={DeviceId}";
                // The request runs on a thread-pool task, so the window closes here before any
                // reply arrives; the lambda captures param.
                System.Threading.Tasks.Task.Run(() => { ReqFeedBackHttp(param); });

                Logging.Impl.Info("feedback detail: \"" + param + "\"");
                Close();
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(String.Format("Send Feedback Click Error! exception=>{0}", ex));
            }


        }

        private const int AppId = 0;
        private const int DeviceId = 16;
        private static readonly string FeedbackUrl = $@"http://feedback.example/addFeedBack";

        private void ReqFeedBackHttp(string param)
        {
            try
            {
                var URL = $"{FeedbackUrl}?{param}";
                string SResult = HttpClientManager.HttpPost(URL, "");
                Logging.Impl.Info("Feedback Send Finish. ret=>" + SResult);
                // The reply is parsed once to read result, then again into the type for that
                // value. A result other than 0 or 1 shows nothing, and any network or parse
                // exception is only logged, so the user then sees no alert.
                FeedBackResult resultReport = JsonConvert.DeserializeObject<FeedBackResult>(SResult);
                // 结果可能为0，1
                if (resultReport.result == 0)
                {
                    FeedbackError error = JsonConvert.DeserializeObject<FeedbackError>(SResult);
                    ShowAlert(error.description);
                }
                else if (resultReport.result == 1)
                {
                    FeedbackResponse response = JsonConvert.DeserializeObject<FeedbackResponse>(SResult);
                    // On success, the returned feedback id is passed to the log upload, linking
                    // the uploaded logs to this report.
                    Logging.Impl.UploadAllLog(response.fbId);
                    ShowAlert("提交反馈成功");
                }
            }
            catch (Exception e)
            {
                // 反馈过程中发生异常
                Logging.Impl.Exception(String.Format("Send Feedback Request Failed! exception=>{0}", e));
            }
        }

        private static void ShowAlert(string content)
        {
            // The popup is requested as a message to the UI dispatcher, not opened from this
            // window, so the background request can report after the window has closed.
            UIDispatcher.Instance.PostMessage(new ShowAlertPopupReq
            {
                Content = content,
                OkName = "好的",
                Type = AlertType.Warning,
            });
        }
    }
}
