/*
 * Keeps track of which banner game is selected. Whenever the items source is replaced, the first
 * item becomes the selection if it is a GameShowInfo. Hovering a BannerControl whose Tag is a
 * GameShowInfo moves the selection to that game. The selection is stored in a dependency property,
 * so bindings see each change.
 */
using CP.MainFrame.Module.Game.Model;
using ZenterixFX.UILibrary;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CP.MainFrame.Module.Hall.Control
{
    /// <summary>
    /// Interaction logic for BannerGameItemsControl.xaml
    /// </summary>
    public partial class BannerGameItemsControl : UserControl
    {
        public static readonly DependencyProperty GameItemsSourceProperty =
            DependencyProperty.Register("GameItemsSource", typeof(IEnumerable), typeof(BannerGameItemsControl),
                new PropertyMetadata(null, OnGameItemsSourcePropertyChanged));

        /// <summary>
        /// Runs only when the GameItemsSource reference is replaced, not when items are added to or
        /// removed from the same collection.
        /// </summary>
        private static void OnGameItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BannerGameItemsControl control)
            {
                control.InitCurrentSelectedGame();
            }
        }

        private void InitCurrentSelectedGame()
        {
            if (GameItemsSource == null) return;

            // Only the first item is checked: it is selected if it is a GameShowInfo, and
            // otherwise the loop breaks. An empty or null source leaves the previous selection in
            // place.
            foreach (var item in GameItemsSource)
            {
                if (!(item is GameShowInfo gameShow)) break;

                CurrentSelectedCloudGameShow = gameShow;

                return;
            }
        }

        public IEnumerable GameItemsSource
        {
            get => (IEnumerable)GetValue(GameItemsSourceProperty);
            set => SetValue(GameItemsSourceProperty, value);
        }

        internal static readonly DependencyProperty CurrentSelectedCloudGameShowProperty =
            DependencyProperty.Register("CurrentSelectedCloudGameShow", typeof(GameShowInfo), typeof(BannerGameItemsControl),
                new PropertyMetadata(null));

        internal GameShowInfo CurrentSelectedCloudGameShow
        {
            get => (GameShowInfo)GetValue(CurrentSelectedCloudGameShowProperty);
            set => SetValue(CurrentSelectedCloudGameShowProperty, value);
        }

        public BannerGameItemsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ignores any other sender, and any Tag that is not a GameShowInfo. Moving the mouse away
        /// does not clear the selection, so the last hovered banner stays selected.
        /// </summary>
        private void OnMouseEnterBannerControl(object sender, MouseEventArgs e)
        {
            if (sender is BannerControl control)
            {
                if (control.Tag is GameShowInfo showInfo)
                {
                    CurrentSelectedCloudGameShow = showInfo;
                }
            }
        }
    }
}
