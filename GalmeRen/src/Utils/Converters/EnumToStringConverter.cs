/*
 * Turns an enum value into display text: the member's Description attribute when it is non-blank,
 * otherwise the member name. Null values and values that match no defined member give UnsetValue,
 * and ConvertBack is not supported.
 */
using System;
using System.Windows.Data;

namespace GalmeRen.Utils.Converters
{
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string? value_s = value?.ToString();

            if (value_s == null)
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }
            // value must be an enum, because Enum.IsDefined throws ArgumentException otherwise.
            // Undefined values, such as an int cast to the enum or a flags combination, stop here.
            if (!Enum.IsDefined(value!.GetType(), value!))
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            object? enumValue = Enum.Parse(value!.GetType(), value_s);

            System.Reflection.MemberInfo[] memberInfo = enumValue.GetType().GetMember(enumValue.ToString()!);
            // A member without a DescriptionAttribute leaves attributes empty and falls back to
            // the member name below.
            object?[] attributes = memberInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            string description = attributes.Length > 0 ? ((System.ComponentModel.DescriptionAttribute)attributes[0]!).Description : string.Empty;
            // Example: a member marked [Description(" ")] has a blank description, so the member
            // name is returned.
            if (string.IsNullOrWhiteSpace(description))
            {
                return enumValue.ToString();
            }
            else
            {
                return description;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
