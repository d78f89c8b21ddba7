/*
 * Returns one of two integers depending on whether the bound value's text equals a given text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    public class EqualToValue : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null && parameter != null)
                {
                    if (parameter is string str)
                    {
                        // The parameter reads "text;true#false". For example, "2;1#0" gives 1 when
                        // value.ToString() is "2" and 0 otherwise. Anything after a second ';' is
                        // ignored.
                        var res = str.Split(';');
                        if (res.Length > 1)
                        {
                            var val = res[0];
                            var bt = res[1].Split('#');
                            if (bt.Length == 2)
                            {
                                // A number that fails to parse becomes 0. Every input that does
                                // not fit this shape, and every logged exception, also ends at the
                                // 0 below.
                                int.TryParse(bt[0], out int t);
                                int.TryParse(bt[1], out int f);
                                return value.ToString() == val ? t : f;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ZenterixFX.Log.Logging.Impl.Exception(ex.Message, null);
            }
            return 0;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
