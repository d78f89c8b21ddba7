/*
 * A Button subclass used as a clickable carousel banner. The static constructor points it at its
 * own default style, and two dependency properties hold the banner image and the game name for
 * templates and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace CP.MainFrame.Module.Hall.Control
{
    public class BannerControl : System.Windows.Controls.Button
    {
        static BannerControl()
        {
            // Without this override, the control would use Button's default style instead of a
            // theme style keyed by BannerControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BannerControl), new FrameworkPropertyMetadata(typeof(BannerControl)));
        }

        /// <summary>
        ///  轮播图图片
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                return (ImageSource)GetValue(IconProperty);
            }
            set
            {
                SetValue(IconProperty, value);
            }
        }
        /// <summary>
        /// Registered without metadata, so Icon defaults to null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(BannerControl));
        /// <summary>
        /// 对应的游戏sGameName,点击图片跳转到云游戏详情
        /// </summary>
        public string sGame
        {
            get
            {
                return (string)GetValue(sGameProperty);
            }
            set
            {
                SetValue(sGameProperty, value);
            }
        }

        /// <summary>
        /// Also registered without metadata, so sGame defaults to null.
        /// </summary>
        public static readonly DependencyProperty sGameProperty =
            DependencyProperty.Register("sGame", typeof(string), typeof(BannerControl));
    }
}
