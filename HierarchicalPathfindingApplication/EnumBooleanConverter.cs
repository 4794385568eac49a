/*
 * Converts between a value and a bool for radio-button bindings: true when the bound value equals
 * the converter parameter, and a checked button writes its parameter back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace HierarchicalPathfindingApplication
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unchecked button returns Binding.DoNothing, so only the newly checked button
            // updates the source.
            return value != null && value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
