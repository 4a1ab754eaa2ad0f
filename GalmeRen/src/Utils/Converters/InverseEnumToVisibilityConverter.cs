/*
 * The inverse of EnumToVisibilityConverter: it collapses an element when a bound enum equals the
 * member named by the parameter and shows it otherwise. It has the same write-back rule and can
 * also be used inline as a markup extension.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GalmeRen.Utils.Converters
{
    [ValueConversion(typeof(Enum), typeof(Visibility))]
    public class InverseEnumToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string? parameterString = parameter.ToString();
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            object? parameterValue = Enum.Parse(value.GetType(), parameterString);

            // Example: value X.B with parameter "B" gives Collapsed, and any other member gives
            // Visible. The int casts require an int-based enum.
            return ((int)parameterValue == (int)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter as string;
            // value is ignored, so any write-back returns the parameter's member parsed into
            // targetType, or UnsetValue when the parameter is not a string.
            return parameterString == null ?
                DependencyProperty.UnsetValue :
                Enum.Parse(targetType, parameterString);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
