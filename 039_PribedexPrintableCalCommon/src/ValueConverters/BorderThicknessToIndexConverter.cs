/*
 * Maps the three border thicknesses to the indexes 0, 1 and 2 and back, so a bound list must
 * present Thin, Medium and Thick in that order for the two directions to agree. Null and
 * unrecognized values fall back to Thin in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common.ValueConverters {
    [ValueConversion(typeof(BorderThicknessType), typeof(int))]
    public class BorderThicknessToIndexConverter : IValueConverter {
        public string StringFormat { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null) {
                switch ((BorderThicknessType)value) {
                    case BorderThicknessType.Thin:
                        return 0;
                    case BorderThicknessType.Medium:
                        return 1;
                    case BorderThicknessType.Thick:
                        return 2;
                }
            }
            // Null and unknown values map to index 0, the same as Thin.
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Any index other than 0 to 2 converts back to Thin.
            switch (System.Convert.ToInt32(value)) {
                case 0:
                    return BorderThicknessType.Thin;
                case 1:
                    return BorderThicknessType.Medium;
                case 2:
                    return BorderThicknessType.Thick;
                default:
                    return BorderThicknessType.Thin;
            }
        }
    }
}
