/*
 * Binds a bool to WPF visibility. False gives Hidden, which keeps the element's layout space, and
 * only Visible converts back to true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Pribedex.PrintableCal.Common.ValueConverters {
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToHiddenVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Convert.ToBoolean turns null into false.
            return System.Convert.ToBoolean(value) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return (Visibility?)value == Visibility.Visible;
        }
    }
}
