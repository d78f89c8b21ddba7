/*
 * Defines a Button subclass used as a game card. It carries an icon, a game title, a description,
 * a button caption and the button's visibility as dependency properties for its template to show.
 * It has no behaviour of its own apart from selecting its own default style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CP.MainFrame.Module.Hall.Control
{
    public class GameControl : Button
    {
        static GameControl()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GameControl), new FrameworkPropertyMetadata(typeof(GameControl)));
        }

        /// <summary>
        /// These properties are registered without metadata, so they have no change callbacks. Icon
        /// and the strings start as null.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(GameControl));
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty sGameProperty = DependencyProperty.Register("sGame", typeof(string), typeof(GameControl));
        public string sGame
        {
            get { return (string)GetValue(sGameProperty); }
            set { SetValue(sGameProperty, value); }
        }

        public static readonly DependencyProperty sDescProperty = DependencyProperty.Register("sDesc", typeof(string), typeof(GameControl));
        public string sDesc
        {
            get { return (string)GetValue(sDescProperty); }
            set { SetValue(sDescProperty, value); }
        }

        public static readonly DependencyProperty sButtonProperty = DependencyProperty.Register("sButton", typeof(string), typeof(GameControl));
        public string sButton
        {
            get { return (string)GetValue(sButtonProperty); }
            set { SetValue(sButtonProperty, value); }
        }

        /// <summary>
        /// With no default given, sButtonVis starts as Visibility.Visible, the enum's zero value,
        /// so the button shows unless a value is set.
        /// </summary>
        public static readonly DependencyProperty sButtonVisProperty = DependencyProperty.Register("sButtonVis", typeof(Visibility), typeof(GameControl));
        public Visibility sButtonVis
        {
            get { return (Visibility)GetValue(sButtonVisProperty); }
            set { SetValue(sButtonVisProperty, value); }
        }
    }
}
