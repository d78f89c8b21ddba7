/*
 * Shows a trial notice whose texts and button setup come from the TrialNoteInfo passed in, which
 * becomes the data context. The store button opens sSteamUri in the default browser. The lower
 * button closes the window and then runs the caller's action.
 */
using System;
using System.Windows;
using ZenterixFX.UILibrary.Helper;
using CP.MainFrame.Utility;
using CP.MsgMgr;


namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// TrialNoteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TrialNoteWindow
    {
        /// <summary>
        /// Settings for the notice. The properties raise change notifications through Set, while
        /// sSteamUri, owner and actLowerBtn are plain fields that raise none, so changing them
        /// after display updates nothing bound.
        /// </summary>
        public class TrialNoteInfo : ViewModelBase
        {
            private string _sGameUri;
            public string sGameUri {
                get => _sGameUri;
                set => Set(ref _sGameUri, value);
            }
            private string _sGameName;
            public string sGameName {
                get => _sGameName;
                set => Set(ref _sGameName, value);
            }
            private string _sContentTxt;
            public string sContentTxt {
                get => _sContentTxt;
                set => Set(ref _sContentTxt, value);
            }
            private string _sLowerBtnTxt;
            public string sLowerBtnTxt {
                get => _sLowerBtnTxt;
                set => Set(ref _sLowerBtnTxt, value);
            }

            private bool _bShowCloseBtn;
            public bool bShowCloseBtn {
                get => _bShowCloseBtn;
                set => Set(ref _bShowCloseBtn, value);
            }
            public string sSteamUri = "";
            private string _sLowerBtnTag;
            public string sLowerBtnTag {
                get => _sLowerBtnTag;
                set => Set(ref _sLowerBtnTag, value);
            }

            public Window owner;
            public Action<object> actLowerBtn;
        }


        public TrialNoteWindow(TrialNoteInfo info)
        {
            InitializeComponent();
            DataContext = _info = info;
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnClickSteam(object sender, RoutedEventArgs e)
        {
            //使用系统自带的默认浏览器打开url
            BrowserHelper.OpenDefaultBrowserUrl(_info.sSteamUri);
        }

        private void OnClickLowerBtn(object sender, RoutedEventArgs e)
        {
            this.Close();
            // The action runs after Close, so this window is already gone when it executes; it
            // receives a new empty object, and a null action is skipped.
            _info.actLowerBtn?.Invoke(new object());
        }

        private readonly TrialNoteInfo _info;
    }
}
