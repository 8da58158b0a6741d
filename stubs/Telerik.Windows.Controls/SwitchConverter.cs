// Stand-in for Telerik's SwitchConverter (Telerik.Windows.Controls): the library can't be had here.
// A value that matches a case's RootValue becomes that case's Value (and back); others pass through.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telerik.Windows.Controls
{
    /// <summary>How a case's RootValue, written as text in XAML, is read before it is compared.</summary>
    public enum BooleanType
    {
        None,
        Boolean,
        Nullable,
    }

    public class ConverterCase
    {
        public object RootValue { get; set; }

        public object Value { get; set; }
    }

    [ContentProperty(nameof(Cases))]
    public class SwitchConverter : IValueConverter
    {
        public BooleanType BooleanType { get; set; }

        public Collection<ConverterCase> Cases { get; } = new Collection<ConverterCase>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (ConverterCase c in Cases)
                if (Equals(Read(c.RootValue), value))
                    return c.Value;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (ConverterCase c in Cases)
                if (Equals(c.Value, value))
                    return Read(c.RootValue);
            return value;
        }

        private object Read(object rootValue)
        {
            if (BooleanType != BooleanType.None && rootValue is string text && bool.TryParse(text, out bool b))
                return b;
            return rootValue;
        }
    }
}
