// Stand-in for the ZenterixFX framework's IconButton and TextButton; both keep the look of a Button.
using System.Windows;
using System.Windows.Controls;

namespace ZenterixFX.UILibrary.UI
{
    public class IconButton : Button
    {
        static IconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(Button)));
        }
    }

    public class TextButton : Button
    {
        static TextButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextButton), new FrameworkPropertyMetadata(typeof(Button)));
        }
    }
}
