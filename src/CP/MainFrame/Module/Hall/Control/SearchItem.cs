/*
 * Implements a search result button with text, tags and an icon. Setting IconUri starts an
 * asynchronous image load through ImageFunc.GetImgAsync and puts the result into Icon. A null
 * result is replaced by one shared empty BitmapImage. Failures are logged and leave Icon as it
 * was.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZenterixFX.Log;
using ZenterixFX.UILibrary.Helper;

namespace CP.MainFrame.Module.Hall.Control
{
    public class SearchItem : Button
    {
        /// <summary>
        /// A single fallback image shared by all instances and created once in the static
        /// constructor. If creating it throws, it stays null, and failed loads then set Icon to
        /// null.
        /// </summary>
        private static BitmapImage defaultBitmapImage = null;
        static SearchItem()
        {
            //This OverrideMetadata call tells the system that this element wants to provide
            //a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchItem), new FrameworkPropertyMetadata(typeof(SearchItem)));
            try
            {
                defaultBitmapImage = new BitmapImage();
            }
            catch (Exception)
            {
            }
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(SearchItem));

        public static readonly DependencyProperty IconUriProperty =
            DependencyProperty.Register("IconUri", typeof(string), typeof(SearchItem), new PropertyMetadata(_onCoverChanged));

        /// <summary>
        /// This is async void, so nothing can await it. The try/catch is the only thing that stops
        /// an exception from escaping. A null new value returns early, so clearing IconUri keeps
        /// the old icon.
        /// </summary>
        private static async void _onCoverChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            try
            {
                if (args.NewValue == null) return;
                var ctrl = d as SearchItem;
                if (ctrl == null) return;
                // Each change starts its own load, and a load that finishes after IconUri has
                // changed again is dropped. The continuation resumes on the dispatcher's context
                // that raised the change, which lets it set the dependency property.
                var bitmapImage = await ImageFunc.GetImgAsync(args.NewValue.ToString(), 186);
                if (ctrl.IconUri != args.NewValue.ToString()) return;
                ctrl.Icon = bitmapImage ?? defaultBitmapImage;
            }
            catch (Exception e)
            {
                Logging.Impl.Exception(e.Message);
            }
        }
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public string IconUri
        {
            get => (string)GetValue(IconUriProperty);
            set => SetValue(IconUriProperty, value);
        }


        public static readonly DependencyProperty GameNameProperty =
            DependencyProperty.Register("GameName", typeof(string), typeof(SearchItem));
        public string GameName
        {
            get { return (string)GetValue(GameNameProperty); }
            set { SetValue(GameNameProperty, value); }
        }

        /// <summary>
        /// A plain bool dependency property with no metadata, so it defaults to false.
        /// </summary>
        public static readonly DependencyProperty ShowTrialButtonProperty =
            DependencyProperty.Register("ShowTrialButton", typeof(bool), typeof(SearchItem));

        public bool ShowTrialButton
        {
            get => (bool)GetValue(ShowTrialButtonProperty);
            set => SetValue(ShowTrialButtonProperty, value);
        }

        public static readonly DependencyProperty ScoreProperty =
           DependencyProperty.Register("Score", typeof(string), typeof(SearchItem));
        public string Score
        {
            get { return (string)GetValue(ScoreProperty); }
            set { SetValue(ScoreProperty, value); }
        }

        public static readonly DependencyProperty DescProperty =
            DependencyProperty.Register("Desc", typeof(string), typeof(SearchItem));
        public string Desc
        {
            get { return (string)GetValue(DescProperty); }
            set { SetValue(DescProperty, value); }
        }

        public static readonly DependencyProperty GameTagsProperty = DependencyProperty.Register(
            "GameTags", typeof(IEnumerable<string>), typeof(SearchItem), new PropertyMetadata(_onGameTagsChanged));

        private static void _onGameTagsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchItem)d).GameTags = (IEnumerable<string>)e.NewValue ;
        }

        public IEnumerable<string> GameTags
        {
            get => (IEnumerable<string>)GetValue(GameTagsProperty);
            set => SetValue(GameTagsProperty, value);
        }

        public static readonly DependencyProperty GameScreenShotsProperty = DependencyProperty.Register(
            "GameScreenShots", typeof(IEnumerable<string>), typeof(SearchItem), new PropertyMetadata(_onScreenShotChanged));

        private static void _onScreenShotChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public IEnumerable<string> GameScreenShots
        {
            get => (IEnumerable<string>)GetValue(GameScreenShotsProperty);
            set => SetValue(GameScreenShotsProperty, value);
        }
    }
}
