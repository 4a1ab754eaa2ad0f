/*
 * Builds a schedule label from two bound values: a daily flag and a list of per-weekday flags.
 * Null or unset inputs give an empty string, and ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Markup;

namespace GalmeRen.Utils.Converters
{
    public class IsEnableBackupTimingOnWeekListToStringConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(
            object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture
        )
        {
            if (values == null || (values[0] == null || values[1] == null)
                || values[0] == System.Windows.DependencyProperty.UnsetValue
                || values[1] == System.Windows.DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            // When the daily flag is true the result is just "毎日". Otherwise it is "毎週" followed
            // by the character for each enabled day.
            string ret = (bool)values[0] ? "毎日" : "毎週";

            if (!(bool)values[0])
            {
                // List index 0 is Sunday and indexes 1 to 6 run Monday to Saturday, but Sunday is
                // appended last. The list needs at least seven items. Example: only indexes 0 and
                // 1 true gives "毎週月日".
                var week_bool = (List<bool>)values[1];
                if (week_bool[1]) ret += "月";
                if (week_bool[2]) ret += "火";
                if (week_bool[3]) ret += "水";
                if (week_bool[4]) ret += "木";
                if (week_bool[5]) ret += "金";
                if (week_bool[6]) ret += "土";
                if (week_bool[0]) ret += "日";
            }

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
