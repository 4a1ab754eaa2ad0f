/*
 * Shows an element only when a bound enum equals the member named by the converter parameter, and
 * can write that member back. As a markup extension it can be used inline in XAML without a
 * resource entry.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GalmeRen.Utils.Converters
{
    [ValueConversion(typeof(Enum), typeof(Visibility))]
    public class EnumToVisibilityConverter : MarkupExtension, IValueConverter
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

            // The comparison is by int, so the enum's underlying type must be int or the unboxing
            // throws. Example: value X.B with parameter "B" gives Visible, and any other member
            // gives Collapsed.
            return ((int)parameterValue == (int)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter as string;
            // value is ignored: any write-back returns the parameter's member parsed into
            // targetType, or UnsetValue if the parameter is not a string.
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
