/*
 * Maps an integer by ranges written in the binding parameter. RangeToInt returns the text paired
 * with the first range that holds the value, and RangeToVisible shows an element only while the
 * value lies in one range.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class RangeToInt : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int val;
            if (value is int iReal)
            {
                val = iReal;
            }
            else
            {
                return 0;
            }
            var strBoth = parameter as string;

            if (strBoth == null)
            {
                return 0;
            }

            // The parameter reads "ranges;results", with each side split on '/'. For example,
            // "0-50/51-100;1/2" with 60 returns "2", which is that part's text, not a parsed
            // number.
            var strings = ParseRange(strBoth.Split(';')[0]);

            var strResults = ParseResult(strBoth.Split(';')[1]);
            // Ranges and results pair by position, so their counts must match. Otherwise the
            // answer is 0, as it is for a non-int value or a missing parameter.
            if (strings.Length != strResults.Length)
            {
                return 0;
            }
            for (var i = 0; i < strings.Length; i++)
            {
                var strRanges = strings[i].Split("-");
                if (strRanges.Length == RangeBoundCount)
                {
                    var bStartOk = int.TryParse(strRanges[0], out var iStart);
                    var bEndOk = int.TryParse(strRanges[1], out var iEnd);
                    // Ranges are inclusive at both ends and checked in order, so where ranges
                    // overlap the first one listed wins. A range with a bad number, or with its
                    // start above its end, is skipped.
                    if (bStartOk && bEndOk && iStart <= iEnd && iStart <= val && iEnd >= val)
                    {
                        return strResults[i];
                    }
                }
            }

            return 0;
        }

        private string[] ParseRange(object parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (!(parameter is string strParams))
            {
                return null;
            }
            return strParams.Split('/');
        }

        private string[] ParseResult(object parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (!(parameter is string strParams))
            {
                return null;
            }
            return strParams.Split('/');
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// A range must split on '-' into exactly two parts, so a negative bound such as "-5-5" is
        /// never matched.
        /// </summary>
        private const int RangeBoundCount = 2;
    }

    internal class RangeToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                int val;
                if (value is int iValue)
                {
                    val = iValue;
                }
                else
                {
                    return Visibility.Collapsed;
                }
                var strparameter = parameter as string;

                if(strparameter == null)
                {
                    return Visibility.Collapsed;
                }
                // The parameter reads "min-max", inclusive at both ends. For example, "10-20"
                // shows the element for 15 and collapses it for 25. A reversed pair collapses, and
                // a parameter without '-' throws inside the try and also collapses.
                var strings = strparameter.Split('-');
                if (!int.TryParse(strings[0], out int iMinValue) || !int.TryParse(strings[1], out int iMaxValue))
                {
                    return Visibility.Collapsed;
                }
                if (iMinValue > iMaxValue)
                {
                    return Visibility.Collapsed;
                }

                return iMinValue <= val && iMaxValue >= val ? Visibility.Visible : Visibility.Collapsed;
            }
            catch
            {
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
