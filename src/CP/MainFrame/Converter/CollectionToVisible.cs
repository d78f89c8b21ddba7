/*
 * Shows an element when a list of CloudGameBaseInfo has items and collapses it otherwise. The
 * parameter can invert the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ZENTERIX;

namespace CP.MainFrame.Converter
{
    internal class CollectionToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = ParseValue(value);
            // A parameter of "-" inverts the flag, so an empty list shows and a filled one hides.
            // Null or any other parameter keeps the flag as it is.
            if (!ParseParam(parameter))
            {
                flag = !flag;
            }
            return flag ? Visibility.Visible : Visibility.Collapsed;
        }

        private bool ParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }
            // Null, a value of another type and an empty list all count as false.
            if (!(value is IList<CloudGameBaseInfo> games))
            {
                return false;
            }
            if (games.Count == 0)
            {
                return false;
            }
            return true;
        }

        private bool ParseParam(object parameter)
        {
            if (parameter == null)
            {
                return true;
            }
            if ((parameter is string strParam) && strParam == CollectonNotExistString)
            {
                return false;
            }
            return true;
        }

        private const string CollectonNotExistString = "-";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
