/*
 * Picks one of three brushes from a speed value using two thresholds.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace CP.MainFrame.Converter
{
    internal class NetSpeedToColor : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                long speed = (long)value;
                // Below 80 gives the first brush, 80 to 99 the second, and 100 or more, or a null
                // value, the third. A new BrushConverter parses the colour on every call.
                if (speed < 80)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#6DD400");
                }
                else if (speed < 100)
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFF00");
                }
            }
            return (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

}
