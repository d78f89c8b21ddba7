/*
 * Converts whole seconds to whole minutes by integer division, dropping the remainder; for
 * example, 125 gives 2 and 59 gives 0. Non-int values give null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class SecToMin : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int val)
            {
                return val / SecToMinitue;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private const int SecToMinitue = 60;
    }
}
