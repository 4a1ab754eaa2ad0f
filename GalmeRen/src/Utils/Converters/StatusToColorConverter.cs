/*
 * Maps an EachAutoBackupStatusCode to a status text brush, using the same hex values as the backup
 * history converter for the matching states. Unlike that converter, it parses a new brush on every
 * call instead of keeping brushes in fields. Pausing and Paused share a color, and any other code
 * gets #000000. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using GalmeRen.Core.Commanders;

namespace GalmeRen.Utils.Converters
{
    [ValueConversion(typeof(Enum), typeof(SolidColorBrush))]
    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws NullReferenceException on unboxing, and a boxed value of an
            // unrelated type throws InvalidCastException.
            var eachAutoBackupStatusCode = (EachAutoBackupStatusCode)value;

            switch (eachAutoBackupStatusCode)
            {
                // 実行中断中
                case EachAutoBackupStatusCode.Pausing:
                case EachAutoBackupStatusCode.Paused:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#FF9F0A")!;

                // 実行中
                case EachAutoBackupStatusCode.Running:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#0EDD00")!;

                // 実行待機中
                case EachAutoBackupStatusCode.Waiting:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#707070")!;

                // 準備中
                case EachAutoBackupStatusCode.Preparing:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#2483FF")!;

                // 上記以外
                default:
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#000000")!;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
