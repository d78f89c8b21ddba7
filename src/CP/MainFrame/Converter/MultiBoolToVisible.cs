/*
 * Combines the first two bound booleans into a visibility, with the logic chosen by the parameter.
 * One shared instance is created the first time Instance is read.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    public class MultiBoolToVisible : IMultiValueConverter
    {
        private static readonly Lazy<MultiBoolToVisible>
            LazyInstance = new Lazy<MultiBoolToVisible>( () =>
                {
                    return new MultiBoolToVisible();
                });

        public static MultiBoolToVisible Instance => LazyInstance.Value;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Fewer than two values, or either of the first two not being a bool, gives
                // Collapsed. Values after the second are ignored.
                if (values.Length < 2)
                {
                    return Visibility.Collapsed;
                }

                var first = values[0];
                if (!(first is bool firstBool))
                {
                    return Visibility.Collapsed;
                }

                var second = values[1];
                if (!(second is bool secondBool))
                {
                    return Visibility.Collapsed;
                }
                var visibility = Visibility.Collapsed;
                var strParam = parameter as string;
                // "||" shows the element when either value is true, and "!" hides it only when
                // both are true. With no parameter it shows only when both are true. Any other
                // string leaves the initial Collapsed.
                if (strParam != null)
                {
                    if (strParam == "||")
                    {
                        visibility = (firstBool || secondBool) ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (strParam == "!")
                    {
                        // For example, with "!", true and false give Visible, while true and true
                        // give Collapsed.
                        visibility = (firstBool && secondBool) ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
                else
                {
                    visibility = (firstBool && secondBool) ? Visibility.Visible : Visibility.Collapsed;
                }

                return visibility;

            }
            catch (Exception)
            {
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
