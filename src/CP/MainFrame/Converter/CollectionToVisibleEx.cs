/*
 * Works like CollectionToVisible, but for an ObservableCollection of PlayVM.ArchiveInfo: items
 * present give Visible, none give Collapsed, and a "-" parameter swaps the two.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class CollectionToVisibleEx : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = ParseValue(value);
            if (!ParseParam(parameter))
            {
                flag = !flag;
            }
            return flag ? Visibility.Visible : Visibility.Collapsed;
        }

        private bool ParseValue(object value)
        {
            if(value == null)
            {
                return false;
            }
            // The check needs this exact collection type, so a plain list or a collection of
            // another element type counts as empty. Without "-", such a value collapses the
            // element.
            if(!(value is ObservableCollection<Module.Play.ViewModel.PlayVM.ArchiveInfo> archives) )
            {
                return false;
            }
            if (archives.Count == 0)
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
            // Only the exact string "-" inverts the result; null or any other value keeps the
            // plain result.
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
