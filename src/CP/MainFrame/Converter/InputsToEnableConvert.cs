/*
 * Decides whether a control is enabled from several bound values. Each value must be a string at
 * least as long as the minimum length listed at its position in a comma list in the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CP.MainFrame.Converter
{
    internal class InputsToEnableConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var conditions = ParseConditions(parameter);
            if(conditions == null)
            {
                // Without a string parameter everything counts as satisfied, and an empty values
                // array also ends in true.
                return true;
            }
            for (var i = 0; i < values.Length; i++)
            {
                var value = values[i];
                // Values beyond the listed lengths get no condition and therefore fail. For
                // example, "6,8" with three values is always false.
                var condition = (i < conditions.Length) ? conditions[i] : null;
                if (!IsValueSatisfiedCondition(value, condition))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsValueSatisfiedCondition(object value, string condition)
        {
            if(!(value is string strValue))
            {
                return false;
            }
            // Non-string values, empty conditions and conditions that are not integers all fail,
            // so "6" with a null text gives false.
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }
            if (!int.TryParse(condition, out var iMinlenth))
            {
                return false;
            }
            return strValue.Length >= iMinlenth;
        }

        private string[] ParseConditions(object parameter)
        {
            if (parameter is string strParam)
            {
                return strParam.Split(',');
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
