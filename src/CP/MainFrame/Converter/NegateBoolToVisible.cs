/*
 * Inverts a bool into visibility: true collapses the element and false shows it. ConvertBack gives
 * null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class NegateBoolToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
