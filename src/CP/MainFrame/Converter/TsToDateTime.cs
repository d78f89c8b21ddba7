/*
 * Formats a Unix time in seconds as local date and time text. UnEqualToBool reports whether two
 * values differ by their text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class TsToDateTime : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is long val)
            {
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
                dt = dt.AddSeconds(val);
                // ToLocalTime treats this unspecified epoch as UTC, so 0 shows the epoch in local
                // time. The '/' in the pattern is replaced by the current culture's date
                // separator.
                return dt.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class UnEqualToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }
            // Null on either side gives false, so a missing value never counts as unequal.
            return value.ToString() != parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
