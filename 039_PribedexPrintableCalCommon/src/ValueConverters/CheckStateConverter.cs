/*
 * Translates a bool to a UI Automation toggle state and back. Only On converts back to true, so
 * Off and Indeterminate both give false.
 */
using System;
using System.Globalization;
using System.Windows.Automation;
using System.Windows.Data;

namespace Pribedex.PrintableCal.Common.ValueConverters {
    public class CheckStateConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value must be a boxed bool, and null throws on this unboxing cast.
            if ((bool)value) {
                return ToggleState.On;
            }
            return ToggleState.Off;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            if ((ToggleState)value == ToggleState.On) {
                return true;
            }
            return false;
        }
    }
}
