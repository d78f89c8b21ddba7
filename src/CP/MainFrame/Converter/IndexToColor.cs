/*
 * Turns an integer into a brush chosen from three colours in the binding parameter. Small values
 * get a vertical gradient of the first two colours, and larger ones get a solid brush of the
 * third. Parsing failures end in null or an uncoloured brush rather than an exception.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace CP.MainFrame.Converter
{
    public class IndexToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (parameter != null)
                {
                    var colors = ParseColor(parameter);
                    // The parameter must split on ';' into exactly three colour strings, and the
                    // value must be an int. Otherwise nothing is built and null is returned.
                    if (colors != null && colors.Length == BruschCount && value is int index)
                    {
                        // Any value up to 3, negative values included, takes the gradient. For
                        // example, with "#F00;#00F;#888", a value of 2 gives a gradient from the
                        // first colour to the second, and 4 gives a solid brush of the third.
                        if (index <= 3)
                        {
                            return CreateBrush(new string[] { colors[0], colors[1] });
                        }
                        else
                        {
                            return CreateSolidColorBrush(colors[2]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;

        }

        private string[] ParseColor(object parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (!(parameter is string strParams))
            {
                return null;
            }
            return strParams.Split(';');
        }

        private LinearGradientBrush CreateBrush(string[] colors)
        {
            try
            {
                if (colors == null || colors.Length != 2)
                {
                    return null;
                }
                // Runs from top centre to bottom centre, so the first colour sits at the top and
                // the second at the bottom.
                var brush = new LinearGradientBrush()
                {
                    StartPoint = new System.Windows.Point(0.5, 0),
                    EndPoint = new System.Windows.Point(0.5, 1),
                };

                brush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString(colors[0]), 0));
                brush.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString(colors[1]), 1));
                return brush;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            return null;
        }

        private SolidColorBrush CreateSolidColorBrush(string color)
        {
            try
            {
                // A null colour and a colour that fails to parse both give a SolidColorBrush with
                // its default colour.
                return color == null ? new SolidColorBrush() : new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            }
            catch (Exception)
            {
            }
            return new SolidColorBrush();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private const int BruschCount = 3;
    }
}
