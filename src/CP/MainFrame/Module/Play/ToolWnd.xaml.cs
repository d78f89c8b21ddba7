/*
 * Runs an overlay on top of a game window. SetAttachWindow copies the game window's position and
 * size, makes it the owner, binds PlayVM and hooks cursor updates, visibility mirroring and input
 * cleanup, so it has to run before the handlers that use _playVM or the transforms. A toolbar
 * moves across the window through LocalTranslateTransform. Dragging clamps it, hovering slides it
 * in from a parked edge, and a click without movement drops its panel open. Leaving starts a
 * two-second timer that folds the panel and parks the bar at the nearer edge. The other handlers
 * pass menu, live, chat, microphone and rate actions to PlayVM, several of them behind
 * confirmation dialogs.
 */
using ZenterixFX.Log;
using CP.MainFrame.Module.My.ViewModel;
using CP.MainFrame.Module.Play.ViewModel;
using CP.MainFrame.Module.Public.Control;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Module.Public.ViewModel;
using CP.MainFrame.Utility;
using CP.MsgMgr;
using ZenterixFX.Dispatcher;
using ZenterixFX.Kit;
using ZenterixFX.LoginProxy;
using ZENTERIX;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace CP.MainFrame.Module.Play
{
    public partial class ToolWnd : Window
    {
        /// <summary>
        /// The game window this overlay follows; it is set only by SetAttachWindow.
        /// </summary>
        private GameWnd _attachWindow = null;
        private PlayVM _playVM;

        /// <summary>
        /// bIsMouseIn tracks hover over the toolbar, and bIsMoved records whether the current press
        /// dragged it, so a release can tell a click from a drag.
        /// </summary>
        private bool bIsMouseIn = false;
        private bool bIsMoved = false;

        /// <summary>
        /// Each flag is set between a left press and its release on its own drag area; the move
        /// handlers act only while their flag is set.
        /// </summary>
        private bool mouseDownInToolbar = false;
        private bool mouseDownInPublicChat = false;
        /// <summary>
        /// Setting it animates the chat toolbar width over 200 ms, to 144 when opening and to 0
        /// when closing; the flag changes at once while the width follows.
        /// </summary>
        private bool bOpenPublicChatToolbar
        {
            get
            {
                return _bOpenPublicChatToolbar;
            }
            set
            {
                _bOpenPublicChatToolbar = value;
                if (!_bOpenPublicChatToolbar)
                {
                    DoubleAnimation anim = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
                    pcToolBar.BeginAnimation(StackPanel.WidthProperty, anim);
                }
                else
                {
                    DoubleAnimation anim = new DoubleAnimation(144, new Duration(TimeSpan.FromMilliseconds(200)));
                    pcToolBar.BeginAnimation(StackPanel.WidthProperty, anim);
                }
            }
        }

        /// <summary>
        /// The pointer position at the press, taken relative to the dragged element; each move adds
        /// the pointer's distance from this point to the current translation.
        /// </summary>
        private Point DragOffset;
        private Point PublicChatDragOffset;

        /// <summary>
        /// Both are created in SetAttachWindow; the toolbar transform starts at X = Width/2, which
        /// OnToolbarEnter treats as parked at the right edge.
        /// </summary>
        private TranslateTransform LocalTranslateTransform;
        private TranslateTransform PublicChatTranslateTransform;

        private bool _bOpenPublicChatToolbar = false;

        /// <summary>
        /// Flip transforms are built on the first drag near the bottom and reused after that.
        /// </summary>
        private RotateTransform dragImageRt;
        private RotateTransform dropDownRt;
        private RotateTransform homeBtnRt;
        private RotateTransform rebootBtnRt;
        private RotateTransform exitBtnRt;
        private RotateTransform beginLiveBtnRt;
        private RotateTransform endLiveBtnRt;

        /// <summary>
        /// Picks which side spacer ShowSpace makes visible.
        /// </summary>
        private enum SpacePos
        {
            Left = 0,
            Right = 1
        }

        internal ToolWnd()
        {
            InitializeComponent();

            // The tip starts almost transparent but above zero, so AutoOpacityControl's fade-in
            // starts from 0.01 and ten steps of 0.1 bring it to about 1.
            ControlTipBorder.Visibility = Visibility.Hidden;
            ControlTipBorder.Opacity = 0.01;
        }

        internal void SetAttachWindow(GameWnd w, PlayVM v)
        {
            try
            {
                // A null window leaves the overlay unattached, with every field unset.
                if (w == null) return;

                _attachWindow = w;
                this.Owner = _attachWindow;
                this.DataContext = v;
                _playVM = v;

                // The game window's bounds are copied once here rather than bound.
                this.Top = w.Top;
                this.Left = w.Left;
                this.Width = w.Width;
                this.Height = w.Height;

                // PlayVM calls this with each cursor update; see OnUpdateCursor.
                _playVM.UpdateCursorAct = OnUpdateCursor;

                _attachWindow.IsVisibleChanged += OnAttachWindowVisibleChanged;

                // On close the input hook is released and the input method is switched back on,
                // which undoes what OnLoaded set.
                this.Closing += (sender, e) =>
                {
                    InputWrapper.InputWrapper_UnInitHook();
                    Logging.Impl.Info("UnInit Hook");

                    if (InputMethod.Current != null) InputMethod.Current.ImeState = InputMethodState.On;
                };

                TransformGroup group = new TransformGroup();

                // The start of Width/2 lies past the drag clamp of Width/2 - dragImage.Width/2, so
                // the toolbar first sits parked at the right edge.
                group.Children.Add(LocalTranslateTransform = new TranslateTransform(this.Width / 2, 0));
                LayoutRootDrag.RenderTransform = group;

                // PublicChat
                PublicChat.RenderTransform = new TransformGroup();

                (PublicChat.RenderTransform as TransformGroup).Children.Add(PublicChatTranslateTransform = new TranslateTransform(0, 0
                    ));

                // Closing the settings popup, by a rate choice or otherwise, starts the hide
                // countdown that OnToolbarLeave skips while the popup is open.
                this.SettingPopup.Closed += (sender, args) =>
                {
                    this.StartHideTimer();
                };
            }
            catch
            {
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            try
            {
                // The input method stays off while the overlay is loaded; the Closing handler
                // turns it back on.
                if (InputMethod.Current != null) InputMethod.Current.ImeState = InputMethodState.Off;
                _playVM?.OnHostLoaded(this);
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }
        }
        private void OnFullClick(object sender, RoutedEventArgs args)
        {
            try
            {
                _playVM.ResType = ResolutionType.YCMEDIA_VIDEORATIOMODE_FULL;
            }
            catch { }
        }
        private void OnAspectFitClick(object sender, RoutedEventArgs args)
        {
            try
            {
                _playVM.ResType = ResolutionType.YCMEDIA_VIDEORATIOMODE_ASPECT_FIT;
            }
            catch { }

        }

        private void OnLowRateClick(object sender, RoutedEventArgs args)
        {
            // Closing the popup raises its Closed handler, which starts the hide timer.
            _playVM?.ChangeRate(RateLevel.LOW);
            SettingPopup.IsOpen = false;

        }
        private void OnMediumClick(object sender, RoutedEventArgs args)
        {
            _playVM?.ChangeRate(RateLevel.MEDIUM);
            SettingPopup.IsOpen = false;
        }
        private void OnHighClick(object sender, RoutedEventArgs args)
        {
            _playVM?.ChangeRate(RateLevel.HIGH);
            SettingPopup.IsOpen = false;
        }

        private void OnChangeRateClick(object sender, RoutedEventArgs args)
        {
            SettingPopup.IsOpen = true;
        }
        private void OnHomeClick(object sender, RoutedEventArgs args)
        {
            UIDispatcher.Instance.PostMessage(new ShowMainWindow());
        }
        private void OnRebootClick(object sender, RoutedEventArgs args)
        {
            // The restart happens only after the user confirms; Cancel does nothing.
            AlertPopupHelper.Raw.ParentWnd(this)
                .Ok("重启游戏")
                .Cancel("取消")
                .Title("确定要重启游戏?")
                .Content("您的游戏数据可能会丢失")
                .OnOk(() =>
                {
                    _playVM?.RestartGame();
                }).Show();
        }
        private void OnExitClick(object sender, RoutedEventArgs args)
        {
            // While a live is running, exit is refused and the dialog offers to end the live
            // first; only without a live does it confirm and then call Exit.
            if (_playVM.BeingLive)
            {
                AlertPopupHelper.Raw.ParentWnd(this)
                 .Title("温馨提示")
                 .Content("先停止直播才能退游戏喔")
                 .Cancel("取消")
                 .Ok("关闭直播")
                 .OnOk(() =>
                 {
                     _playVM?.EndLive(true,true);
                 })
                 .OnCancel(() =>
                 {

                 })
                 .Show();
            }
            else
            {
                AlertPopupHelper.Raw.ParentWnd(this)
                 .Title("确定要退出游戏吗?")
                 .Content("游戏正在运行,再次进入将重新排队.")
                 .Cancel("取消")
                 .Ok("退出游戏")
                 .OnOk(() =>
                 {
                     _playVM?.Exit();
                 })
                 .Show();
            }
        }
        private void OnBeginLiveClick(object sender, RoutedEventArgs args)
        {
            _playVM?.BeginLive();
        }

        private void OnEndLiveClick(object sender, RoutedEventArgs args)
        {
            // Ending a live goes through PlayVM's own tip, the same call OnShutdownLiveClick
            // makes.
            _playVM?.ShowEndLiveTip();
        }

        /// <summary>
        /// Fades the tip in, keeps it for three seconds, then fades it out; the one-shot delay
        /// timer stops itself after its first tick.
        /// </summary>
        private void HideTipBorder()
        {
            AutoOpacityControl(true, ControlTipBorder, () =>
            {
                DispatcherTimer sleep_timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(3) };
                sleep_timer.Tick += (sender, args) =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        AutoOpacityControl(false, ControlTipBorder);
                    });
                    sleep_timer.Stop();
                };
                sleep_timer.Start();
            });
            return;
        }
        /// <summary>
        /// Fades with a 5 ms timer. Showing adds 0.1 per tick until opacity reaches 1, and hiding
        /// subtracts 0.05 per tick until it is at most 0.05, then sets the element to Hidden. From
        /// 1.0 a hide takes about 20 ticks. The callback runs once, when the timer stops.
        /// </summary>
        private void AutoOpacityControl(bool show, UIElement element, Action complete_callback = null)
        {
            DispatcherTimer auto_timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(5) };
            EventHandler Step = (sender, args) =>
            {
                if (element.Opacity < 1)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        element.Visibility = Visibility.Visible;
                        element.Opacity += 0.1;
                    });
                }
                else
                {
                    auto_timer.Stop();
                    complete_callback?.Invoke();
                }
            };
            EventHandler ReStep = (sender, args) =>
            {
                if (element.Opacity > 0.05)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        element.Opacity -= 0.05;
                    });
                }
                else
                {
                    auto_timer.Stop();
                    this.Dispatcher.Invoke(() => { return element.Visibility = Visibility.Hidden; });
                    complete_callback?.Invoke();
                }
            };
            // Only one direction's handler is attached to this new timer, so every call runs its
            // own timer.
            if (show) auto_timer.Tick += Step;
            else auto_timer.Tick += ReStep;
            auto_timer.Start();
        }

        /// <summary>
        /// One zero-angle transform is shared by all the toolbar elements to undo the flip.
        /// </summary>
        private RotateTransform origin = new RotateTransform(0);
        /// <summary>
        /// Holds the cursors built so far, keyed by the image MD5 sent with the data, so a shape
        /// that comes back reuses its cursor instead of being built again; this class never removes
        /// entries.
        /// </summary>
        private Dictionary<string, Cursor> _cursorSet = new Dictionary<string, Cursor>();
        /// <summary>
        /// OnLoad caching decodes the bytes fully at EndInit, so the stream can be disposed right
        /// after; Freeze makes the image read-only and usable from other threads. Null or empty
        /// data returns null.
        /// </summary>
        private static BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            var image = new BitmapImage();
            using (var mem = new MemoryStream(imageData))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
        /// <summary>
        /// Encodes the source as PNG when type is "1" and as BMP for any other value, then builds a
        /// GDI bitmap from the encoded stream.
        /// </summary>
        public static System.Drawing.Bitmap BitmapSourceToBitmap(BitmapSource source, string type)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc;
                if (string.CompareOrdinal(type, "1") == 0)
                {
                    enc = new PngBitmapEncoder();
                }
                else
                {
                    enc = new BmpBitmapEncoder();
                }
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream))
                {
                    // 复制一份, 返回的位图不再依赖即将释放的outStream
                    return new System.Drawing.Bitmap(bitmap);
                }
            }
        }
        /// <summary>
        /// Runs on the caller's thread and hands the cursor work to the UI thread. A visible cursor
        /// whose image bytes don't hash to data_md5, compared without regard to case, is dropped
        /// before anything changes.
        /// </summary>
        private void OnUpdateCursor(CloudCursorData cursorData)
        {
            try
            {
                if (cursorData.visable == 1 && string.Compare(cursorData.data_md5, Md5.GetBytesMD5(cursorData.cursor_image_data.ToArray()), true) != 0)
                {
                    Logging.Impl.Info("remote md5 != local md5");
                    return;
                }
                // When the config flag is on, the raw cursor bytes are written to last_cursor.png
                // in the application folder, replacing the previous file; a failed write is only
                // logged.
                if (CP.MsgMgr.MsgServer.AppConfig.export_mouse)
                {
                    try
                    {
                        using (var fs = System.IO.File.Create(AppDomain.CurrentDomain.BaseDirectory + "\\last_cursor.png"))
                        {
                            fs.Write(cursorData.cursor_image_data.ToArray());
                            fs.Flush();
                            fs.Close();
                        }
                    }
                    catch (Exception exp)
                    {
                        Logging.Impl.Exception(exp.Message);
                    }
                }
                DispatcherHelper.InvokeOnUIAsync(() =>
                {
                    try
                    {
                        byte[] image = cursorData.cursor_image_data.ToArray();

                        // Empty data or visable 0 hides the cursor; otherwise the cache is tried
                        // before a new cursor is built with its hotspot at (5, 5).
                        if (image == null || image.Length == 0 || cursorData.visable == 0)
                        {
                            this.Cursor = Cursors.None;
                        }
                        else if (_cursorSet.ContainsKey(cursorData.data_md5))
                        {
                            this.Cursor = _cursorSet[cursorData.data_md5];
                        }
                        else
                        {
                            var cursor = CursorHelper.InternalCreateCursor(BitmapSourceToBitmap(LoadImage(image), cursorData.cursor_image_type), 5, 5);
                            this.Cursor = cursor;
                            // ContainsKey was checked just above on this same UI thread, so Add
                            // never meets a duplicate key.
                            _cursorSet.Add(cursorData.data_md5, cursor);
                        }

                        // Relative mouse mode is on whenever visable is not 1 and off when the
                        // remote cursor is shown.
                        CP.MainFrame.Utility.InputWrapper.InputWrapper_SetMouseRelativeMode(cursorData.visable != 1);
                    }
                    catch (Exception exp)
                    {
                        Logging.Impl.Exception(exp.Message);
                    }
                });
            }
            catch
            {
            }
        }
        #region ToolBar
        /*用于比较Toolbar距离窗口边界右距离与左距离,如果right小于left,则处于右方.*/
        private void OnToolbarClicked(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and release events coming to the toolbar even if the
            // pointer leaves it during the drag.
            mouseDownInToolbar = true;
            DragOffset = e.GetPosition(LayoutRootDrag);
            myToolbar.CaptureMouse();
        }

        private void OnToolbarMoving(object sender, MouseEventArgs e)
        {
            if (mouseDownInToolbar)
            {
                moveUserControl(e);
            }
        }
        private void moveUserControl(MouseEventArgs e)
        {

            Point curPos = e.GetPosition(LayoutRootDrag);
            double nX = LocalTranslateTransform.X + (curPos.X - DragOffset.X);
            double nY = LocalTranslateTransform.Y + (curPos.Y - DragOffset.Y);

            // The X range is ±(Width/2 - dragImage.Width/2) and the Y range is 0 to Height -
            // dragImage.Height. For example, with Width 1280 and a drag image 60 wide, X stays
            // within -610..610, and a raw nX of 700 becomes 610.
            Thickness boundary = new Thickness(-this.Width / 2 + dragImage.Width / 2, 0, this.Width / 2 - dragImage.Width / 2, this.Height - dragImage.Height);
            LocalTranslateTransform.X = nX < boundary.Left ? boundary.Left : nX > boundary.Right ? boundary.Right : nX;
            LocalTranslateTransform.Y = nY < boundary.Top ? boundary.Top : nY > boundary.Bottom ? boundary.Bottom : nY;

            // Any nonzero offset counts as a drag, so the release will not open the panel.
            if (Math.Abs(curPos.X - DragOffset.X) > 0 || Math.Abs(curPos.Y - DragOffset.Y) > 0)
            {
                bIsMoved = true;
            }

            // With less than 500 px between the toolbar and the bottom, the panel opens upward.
            // bIsDropDown is cleared and the drag image, panel and buttons are rotated 180 degrees
            // around their centers, with small vertical offsets for the drag image and the panel.
            if (this.Height - LocalTranslateTransform.Y < 500)
            {
                _playVM.bIsDropDown = false;
                if (dragImageRt == null)
                    dragImageRt = new RotateTransform(180, dragImage.Width / 2, dragImage.Height / 2 - 5);
                dragImage.RenderTransform = dragImageRt;

                if (dropDownRt == null)
                    dropDownRt = new RotateTransform(180, dropDown.Width / 2, dragImage.Height / 2 - 10);
                dropDown.RenderTransform = dropDownRt;

                if (homeBtnRt == null)
                    homeBtnRt = new RotateTransform(180, homeBtn.Width / 2, homeBtn.Height / 2);
                homeBtn.RenderTransform = homeBtnRt;

                if (rebootBtnRt == null)
                    rebootBtnRt = new RotateTransform(180, rebootBtn.Width / 2, rebootBtn.Height / 2);
                rebootBtn.RenderTransform = rebootBtnRt;

                if (exitBtnRt == null)
                    exitBtnRt = new RotateTransform(180, exitBtn.Width / 2, exitBtn.Height / 2);
                exitBtn.RenderTransform = exitBtnRt;

                if (beginLiveBtnRt == null)
                    beginLiveBtnRt = new RotateTransform(180, beginLiveBtn.Width / 2, beginLiveBtn.Height / 2);
                beginLiveBtn.RenderTransform = beginLiveBtnRt;

                if (endLiveBtnRt == null)
                    endLiveBtnRt = new RotateTransform(180, endLiveBtn.Width / 2, endLiveBtn.Height / 2);
                endLiveBtn.RenderTransform = endLiveBtnRt;
            }
            else
            {
                // When the toolbar is far enough from the bottom, the panel drops down as usual
                // and every element goes back to the shared zero-angle transform.
                _playVM.bIsDropDown = true;
                dragImage.RenderTransform = origin;
                dropDown.RenderTransform = origin;
                homeBtn.RenderTransform = origin;
                rebootBtn.RenderTransform = origin;
                exitBtn.RenderTransform = origin;
                beginLiveBtn.RenderTransform = origin;
                endLiveBtn.RenderTransform = origin;
            }

            // This uses the unclamped nX: a positive value shows the right spacer, and zero or a
            // negative value shows the left one.
            ShowSpace(nX > 0 ? SpacePos.Right : SpacePos.Left);
            // Closing and reopening the popup makes it place itself again next to the moved
            // toolbar.
            if (TimeLimitPopup.IsOpen == true)
            {
                TimeLimitPopup.IsOpen = false;
                TimeLimitPopup.IsOpen = true;
            }
        }
        private void OnToolbarReleased(object sender, MouseButtonEventArgs e)
        {
            mouseDownInToolbar = false;
            myToolbar.ReleaseMouseCapture();

            // Only a press and release without movement, with the pointer still over the toolbar,
            // opens the panel. Both height constants are 530, so trial type 1 gets the same
            // height.
            if (!bIsMoved && bIsMouseIn)
            {
                DoubleAnimation anim = new DoubleAnimation(1 == _playVM.iTrialType ? iTrialDropDownHeight : iDropDownHeight, new Duration(TimeSpan.FromMilliseconds(200)));
                dropDown.BeginAnimation(Grid.HeightProperty, anim);

                _playVM.sDownArrow = "/CP.MainFrame;component/Resources/Play/arrow_up.png";
                _playVM.sUpArrow = "/CP.MainFrame;component/Resources/Play/arrow_down.png";
            }
            bIsMoved = false;
        }
        private const int iTrialDropDownHeight = 530;
        private const int iDropDownHeight = 530;
        private void OnParkEnter(object sender, MouseEventArgs e)
        {
            // Set when the pointer reaches the park area and cleared only once OnHideToolbar has
            // finished parking the bar.
            _playVM.bIsDragging = true;
        }
        private void OnToolbarEnter(object sender, MouseEventArgs e)
        {
            CP.MainFrame.Utility.InputWrapper.InputWrapper_ConfigLocalCursor(true, true);
            bIsMouseIn = true;

            // Within 1 px of either parked edge (±Width/2), the toolbar slides inward by
            // dropDown.Width over 150 ms. For example, with Width 1280 and a panel 200 wide, X
            // moves from 640 to 439.
            double half = this.Width / 2 - 1;
            double revhalf = -this.Width / 2 + 1;

            if (LocalTranslateTransform.X >= half)
            {
                double finnalValue = half - dropDown.Width;
                var anim = new DoubleAnimation(finnalValue, new Duration(TimeSpan.FromMilliseconds(150)));
                anim.Completed += (obj, arg) =>
                {
                    // Removing the animation first lets the plain assignment take effect; while an
                    // animation holds the property, a value set on it doesn't show.
                    LocalTranslateTransform.BeginAnimation(TranslateTransform.XProperty, null);
                    LocalTranslateTransform.X = finnalValue;
                    if (TimeLimitPopup.IsOpen == true) { TimeLimitPopup.IsOpen = false; TimeLimitPopup.IsOpen = true; }
                };
                LocalTranslateTransform.BeginAnimation(TranslateTransform.XProperty, anim);
            }
            else if (LocalTranslateTransform.X <= revhalf)
            {
                double revFinnalValue = revhalf + dropDown.Width;
                var revanim = new DoubleAnimation(revFinnalValue, new Duration(TimeSpan.FromMilliseconds(150)));
                revanim.Completed += (obj, arg) =>
                {
                    LocalTranslateTransform.BeginAnimation(TranslateTransform.XProperty, null);
                    LocalTranslateTransform.X = revFinnalValue;
                    if (TimeLimitPopup.IsOpen == true) { TimeLimitPopup.IsOpen = false; TimeLimitPopup.IsOpen = true; }
                };
                LocalTranslateTransform.BeginAnimation(TranslateTransform.XProperty, revanim);
            }
        }

        private void OnToolbarLeave(object sender, MouseEventArgs e)
        {
            bIsMouseIn = false;
            // While the settings popup is open the countdown waits, and the popup's Closed handler
            // starts it later.
            if (!SettingPopup.IsOpen)
                this.StartHideTimer();
            _playVM?.RefreshCursor();
        }
        /// <summary>
        /// Works as a one-shot: the timer stops itself, and nothing happens if the pointer came
        /// back or settings opened during the two seconds. Otherwise the panel folds to 0 height
        /// over 200 ms, and OnHideToolbar then parks the bar.
        /// </summary>
        private void OnToolbarPullback(object timer, EventArgs e)
        {
            try
            {
                (timer as DispatcherTimer).Stop();
                if (bIsMouseIn == false && SettingPopup.IsOpen == false)
                {
                    DoubleAnimation anim = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
                    anim.Completed += OnHideToolbar;
                    dropDown.BeginAnimation(Grid.HeightProperty, anim);
                }
            }
            catch { }
        }
        private void OnHideToolbar(object sender, EventArgs e)
        {
            try
            {
                _playVM.sUpArrow = "/CP.MainFrame;component/Resources/Play/arrow_up.png";
                _playVM.sDownArrow = "/CP.MainFrame;component/Resources/Play/arrow_down.png";
                Logging.Impl.Info("anmation end");
                double finnalValue = 0;
                // Parks the bar at the edge given by the sign of X: X > 0 goes to +Width/2,
                // anything else to -Width/2, over 750 ms.
                if (LocalTranslateTransform.X > 0)
                {
                    finnalValue = this.Width / 2;
                }
                else
                {
                    finnalValue = -this.Width / 2;
                }
                var anim = new DoubleAnimation(finnalValue, new Duration(TimeSpan.FromMilliseconds(750)));
                anim.Completed += (obj, arg) =>
                {
                    LocalTranslateTransform.BeginAnimation(TranslateTransform.XProperty, null);
                    LocalTranslateTransform.X = finnalValue;
                    _playVM.bIsDragging = false;
                };
                LocalTranslateTransform.BeginAnimation(TranslateTransform.XProperty, anim);
            }
            catch { };
        }
        /// <summary>
        /// Holds only the newest countdown; StartHideTimer replaces it each time.
        /// </summary>
        private DispatcherTimer hideTimer;
        private void StartHideTimer()
        {
            try
            {
                // Any running countdown is stopped so that only the newest two-second timer can
                // fire.
                if (hideTimer != null)
                    hideTimer.Stop();
                hideTimer = new DispatcherTimer();
                hideTimer.Interval = new TimeSpan(0, 0, 0, 2, 0);
                hideTimer.Tick += OnToolbarPullback;
                hideTimer.Start();
            }
            catch { }
        }
        #endregion
        private void PublicChatDragRegion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDownInPublicChat = true;
            // The offset is taken relative to the chat panel itself, and capturing the mouse keeps
            // moves coming during the drag.
            PublicChatDragOffset = e.GetPosition(this.PublicChat);
            this.PublicChatDragRegion.CaptureMouse();

        }

        private void PublicChatDragRegion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDownInPublicChat = false;
            this.PublicChatDragRegion.ReleaseMouseCapture();
        }

        private void PublicChatDragRegion_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDownInPublicChat)
            {

                Point curPos = e.GetPosition(this.PublicChat);
                // Unlike the toolbar, the chat panel's new position is not clamped to the window.
                double nX = PublicChatTranslateTransform.X + (curPos.X - PublicChatDragOffset.X);
                double nY = PublicChatTranslateTransform.Y + (curPos.Y - PublicChatDragOffset.Y);
                PublicChatTranslateTransform.X = nX;
                PublicChatTranslateTransform.Y = nY;

            }

        }

        private void OnArrow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Flips the property, which animates the chat toolbar, and copies the new value
                // into PlayVM.
                bOpenPublicChatToolbar = !bOpenPublicChatToolbar;
                _playVM.IsPCToolBarOpen = bOpenPublicChatToolbar;
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }
        }


        private void OnMicClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model flag is toggled first, and its new value is then passed to
                // SetMicphoneStatus.
                _playVM.bIsMicOpen = !_playVM.bIsMicOpen;
                _playVM.SetMicphoneStatus(_playVM.bIsMicOpen);
            }
            catch
            {
            }
        }

        private void OnSettingClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens a non-modal live settings window that this overlay owns and that shares
                // the same PlayVM.
                new LiveSettingWnd(_playVM) { Owner = this }.Show();
            }
            catch (Exception exp)
            {
                Logging.Impl.Exception(exp.Message);
            }
        }
        private void OnBarrageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _playVM.bIsShowBarrage = !_playVM.bIsShowBarrage;
            }
            catch { }
        }
        private void OnShutdownLiveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _playVM?.ShowEndLiveTip();
            }
            catch
            {
            }
        }
        private void OnClickSteam(object sender, RoutedEventArgs e)
        {
            // Opens a fixed store page in the default browser.
            BrowserHelper.OpenDefaultBrowserUrl("https://store.steampowered.com/");
        }
        private void OnClickCloseRemain(object sender, RoutedEventArgs e)
        {
            // The tips are set to Collapsed rather than Hidden, so they also give up their layout
            // space.
            this.GridRemainTips.Visibility = Visibility.Collapsed;
        }
        #region Setting
        private void ShowSpace(SpacePos pos)
        {
            // Exactly one of the two spacers is visible and the other is collapsed.
            Visibility left = pos == SpacePos.Left ? Visibility.Visible : Visibility.Collapsed;
            Visibility right = SpacePos.Right == pos ? Visibility.Visible : Visibility.Collapsed;

            this.GridSpaceLeft.Visibility = left;
            this.GridSpaceRight.Visibility = right;
        }
        internal void ChangeMsgOpacity(int iOpacity)
        {
            // Takes a percentage, so 75 gives an opacity of 0.75; the value is not clamped here.
            this.pcMsg.Opacity = iOpacity / 100d;
        }
        internal void OnClickSetting(object sender, RoutedEventArgs e)
        {
            this.SettingPopup.IsOpen = true;
        }

        private void OnAttachWindowVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Mirrors the game window: when it becomes visible the overlay shows, and otherwise
            // the overlay is Hidden, keeping its layout.
            bool newVisible = (bool)args.NewValue;
            this.Visibility = newVisible ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// 关闭游戏时长不足弹窗
        /// </summary>
        private void OnCloseTimeLimitPopup(object sender, RoutedEventArgs e)
        {
            TimeLimitPopup.IsOpen = false;
        }
        /// <summary>
        /// 获取游戏时长
        /// </summary>
        private void OnEarnPlayTime(object sender, RoutedEventArgs e)
        {
            // The time-limit popup is closed before the QR code dialog that this window owns
            // opens.
            TimeLimitPopup.IsOpen = false;
            QRCodeHelper.Raw
                .Owner(this)
                .Show();

        }
        #endregion
    }
}
