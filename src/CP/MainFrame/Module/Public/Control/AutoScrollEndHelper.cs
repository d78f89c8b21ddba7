/*
 * Keeps a ScrollViewer pinned to its bottom through an attached bool property. Turning it on hooks
 * ScrollChanged and jumps to the end, each later change in content height scrolls to the bottom
 * again, and turning it off unhooks the handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace CP.MainFrame.Module.Public.Control
{
    public static class AutoScrollEndHelper
    {
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.RegisterAttached("AutoScroll",
                typeof(bool), typeof(AutoScrollEndHelper),
                new PropertyMetadata(false, AutoScrollPropertyChanged));

        /// <summary>
        /// WPF calls this only when the effective value changes, so setting true twice does not
        /// subscribe twice; elements that are not a ScrollViewer are ignored.
        /// </summary>
        public static void AutoScrollPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var scrollViewer = obj as ScrollViewer;
            if (scrollViewer != null && (bool)args.NewValue)
            {
                scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
                scrollViewer.ScrollToEnd();
            }
            else if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
        }

        private static void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only a change in extent, such as added content, triggers this; a plain user scroll
            // leaves the offset where the user put it.
            if (e.ExtentHeightChange != 0)
            {
                (sender as ScrollViewer)?.ScrollToBottom();
            }
        }

        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }
    }
}
