/*
 * Chooses one of two colour strings from a bool for a binding. ConvertBack always returns null, so
 * the binding works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class BoolToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isSelect)
            {
                var colors = ParseColor(parameter);
                // The parameter must split into exactly two parts. For example, "Red;Gray" gives
                // Red for true and Gray for false. Any other count, a missing parameter or a
                // non-bool value gives null.
                if (colors == null || colors.Length != 2)
                {
                    return null;
                }

                return isSelect ? colors[0] : colors[1];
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

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
