/*
 * Short-lived notification window. Each time it becomes visible, a 1.5-second timer starts; when
 * the timer fires, opacity fades to zero over 2 seconds and the window closes itself.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace CP.MainFrame.Module.Public
{
    /// <summary>
    /// Toast.xaml 的交互逻辑
    /// </summary>
    public partial class Toast
    {
        public Toast()
        {
            InitializeComponent();
            IsVisibleChanged += Toast_IsVisibleChanged;

            _closeTimer.Tick += _onCloseTimerTick;
            _closeTimer.Interval = TimeSpan.FromSeconds(1.5);
        }

        private void Toast_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Stopping before starting restarts the countdown, so becoming visible again gives
                // a full 1.5 seconds.
                _closeTimer.Stop();
                _closeTimer.Start();
            }
        }

        private void _onCloseTimerTick(object sender, EventArgs e)
        {
            try
            {
                // Stopping the timer first makes the fade start only once.
                _closeTimer.Stop();

                var hide = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(2)));
                hide.Completed += (sdr, args) => { Close(); };

                BeginAnimation(OpacityProperty, hide);
            }
            catch (Exception)
            {
            }
        }

        private readonly DispatcherTimer _closeTimer = new DispatcherTimer();
    }
}
