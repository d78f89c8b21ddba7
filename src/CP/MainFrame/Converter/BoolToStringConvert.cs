/*
 * Maps a bool to one of two texts given in the binding parameter. BoolToIntConverter reuses that
 * choice and reads it as a number.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class BoolToStringConvert : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is string strParam)
            {
                var strsRet = strParam.Split('-');
                // Exactly two parts are needed; for example, "On-Off" gives On for true. Text that
                // itself contains '-' splits into more parts and yields null.
                if ((strsRet.Length == 2) && value is bool isValue)
                {
                    return isValue ? strsRet[0] : strsRet[1];
                }
            }
            return null;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    internal class BoolToIntConverter : BoolToStringConvert
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueNew = base.Convert(value, targetType, parameter, culture);
            // A null from the base, a non-numeric part or a failed parse all become 0. For
            // example, "1-0" gives 1 for true and 0 for false.
            if (valueNew == null)
            {
                return 0;
            }
            if ((valueNew is string strValue) && int.TryParse(strValue, out var iValue))
            {
                return iValue;
            }
            return 0;
        }
    }

}
