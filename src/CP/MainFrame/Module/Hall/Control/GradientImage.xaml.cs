/*
 * Cross-fades between two stacked images. Each new GradientToImage value goes into whichever of
 * FirstImage or SecondImage is due next. That image fades from 0 to 1 over 0.8 seconds, while the
 * other fades from its current opacity to 0, and then the turn flips. The four storyboards are
 * built only when the control loads. Before that, a new value still swaps the image source, but
 * nothing animates.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace CP.MainFrame.Module.Hall.Control
{
    /// <summary>
    /// Interaction logic for GradientImage.xaml
    /// </summary>
    public partial class GradientImage
    {
        public static readonly DependencyProperty GradientToImageProperty =
            DependencyProperty.Register("GradientToImage", typeof(ImageSource), typeof(GradientImage), new PropertyMetadata(null, OnGradientToImagePropertyChangedCallback));

        public static readonly DependencyProperty FirstImageSourceProperty =
            DependencyProperty.Register("FirstImageSource",typeof(ImageSource), typeof(GradientImage), new PropertyMetadata(null));

        public static readonly DependencyProperty SecondImageSourceProperty =
            DependencyProperty.Register("SecondImageSource", typeof(ImageSource), typeof(GradientImage), new PropertyMetadata(null));

        private static void OnGradientToImagePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GradientImage image)
            {
                image.HandleGradientToImageChanged();
            }
        }

        public ImageSource FirstImageSource
        {
            get => (ImageSource)GetValue(FirstImageSourceProperty);
            set => SetValue(FirstImageSourceProperty, value);
        }

        public ImageSource SecondImageSource
        {
            get => (ImageSource)GetValue(SecondImageSourceProperty);
            set => SetValue(SecondImageSourceProperty, value);
        }

        /// <summary>
        /// Starts as true, so the first picture goes to FirstImage, and it flips after every
        /// change. For example, values A, B, C land in First, Second, First.
        /// </summary>
        private bool _isNextShowFirstImage = true;
        private readonly GradientImageAnimation _firstShow = new GradientImageAnimation();
        private readonly GradientImageAnimation _firstHide = new GradientImageAnimation();
        private readonly GradientImageAnimation _secondShow = new GradientImageAnimation();
        private readonly GradientImageAnimation _secondHide = new GradientImageAnimation();

        /// <summary>
        /// The visible image is replaced on every change, even when the new value is null.
        /// </summary>
        private void HandleGradientToImageChanged()
        {
            if (_isNextShowFirstImage)
            {
                FirstImageSource = GradientToImage;
                _firstShow?.Begin(this);
                // The hide starts from the current opacity rather than 1. If SecondImage is
                // halfway through a fade at 0.4, it fades from 0.4 to 0 instead of first jumping
                // back to full.
                _secondHide?.SetFrom(SecondImage.Opacity);
                _secondHide?.Begin(this);
            }
            else
            {
                SecondImageSource = GradientToImage;
                _secondShow?.Begin(this);
                _firstHide?.SetFrom(FirstImage.Opacity);
                _firstHide?.Begin(this);
            }

            _isNextShowFirstImage = !_isNextShowFirstImage;
        }

        public ImageSource GradientToImage
        {
            get => (ImageSource)GetValue(GradientToImageProperty);
            set => SetValue(GradientToImageProperty, value);
        }

        public GradientImage()
        {
            InitializeComponent();
        }

        private void OnGradientImageLoaded(object sender, RoutedEventArgs e)
        {
            InitializeAnimation();
        }

        /// <summary>
        /// Targets are given by element name. Begin(this) resolves those names in this control's
        /// name scope, so the named images must exist by the time Loaded fires.
        /// </summary>
        private void InitializeAnimation()
       {
            _firstShow.Create(FirstImage.Name, 0, 1);
            _firstHide.Create(FirstImage.Name, 1, 0);
            _secondShow.Create(SecondImage.Name, 0, 1);
            _secondHide.Create(SecondImage.Name, 1, 0);
        }
    }

    /// <summary>
    /// Holds one opacity animation inside its own storyboard. SetFrom and Begin do nothing until
    /// Create has built them.
    /// </summary>
    internal class GradientImageAnimation
    {
        private DoubleAnimation _doubleAnimation;
        private Storyboard _storyboard;

        public void SetFrom(double from)
        {
            if (_doubleAnimation != null)
            {
                _doubleAnimation.From = from;
            }
        }

        public void Begin(FrameworkElement contentElement)
        {
            _storyboard?.Begin(contentElement);
        }

        /// <summary>
        /// Calling Create again replaces both the animation and the storyboard. Any From set
        /// earlier through SetFrom is lost.
        /// </summary>
        public void Create(string name, double from, double to)
        {
            _doubleAnimation = new DoubleAnimation()
            {
                From = from,
                To = to,
                Duration = new Duration(TimeSpan.FromSeconds(0.8)),
                AutoReverse = false,
            };

            Storyboard.SetTargetName(_doubleAnimation, name);
            // Animates UIElement.Opacity. The fade does not change Visibility or hit testing.
            Storyboard.SetTargetProperty(_doubleAnimation, new PropertyPath(UIElement.OpacityProperty));
            _storyboard = new Storyboard();
            _storyboard.Children.Add(_doubleAnimation);
        }
    }
}
