using System;
using System.Globalization;
using System.Windows.Data;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;

namespace GalmeRen.Utils.Converters
{
    /// <summary>
    /// 自動バックアップの状態コードを表示名に変換するコンバーター。
    /// 表示名は同じ番号の AutoBackupExecStatus の Description を使う。
    /// </summary>
    public class EachAutoBackupStatusCodeToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = (AutoBackupExecStatus)(int)(EachAutoBackupStatusCode)value;
            return new EnumToStringConverter().Convert(status, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
