using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeRen.Utils.Converters
{
    /// <summary>
    /// bool を true 用と false 用の値に変換するコンバーター
    /// </summary>
    public class BoolConverter<T> : IValueConverter
    {
        private readonly T trueValue;
        private readonly T falseValue;

        public BoolConverter(T trueValue, T falseValue)
        {
            this.trueValue = trueValue;
            this.falseValue = falseValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? trueValue : falseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is T t && Equals(t, trueValue);
        }
    }
}
