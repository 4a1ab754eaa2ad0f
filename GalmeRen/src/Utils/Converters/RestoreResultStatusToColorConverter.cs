/*
 * Maps a RestoreResultStatus to the brush for its status text, with each brush built once per
 * converter instance. Only Preparing, Running and NoErrors have their own cases. Every other
 * status gets the incompleted brush, unlike the history converter, where unmatched states get the
 * default brush. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using GalmeRen.Core.Const;

namespace GalmeRen.Utils.Converters
{
    [ValueConversion(typeof(Enum), typeof(SolidColorBrush))]
    public class RestoreResultStatusToColorConverter : IValueConverter
    {
        // 変換で使用するブラシ
        // 未完了
        private readonly SolidColorBrush _statusIncompletedColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#D50000")!;

        // 実行中
        private readonly SolidColorBrush _statusRunningColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#0EDD00")!;

        // 準備中
        private readonly SolidColorBrush _statusPreparationingColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#2483FF")!;

        // 既定
        private readonly SolidColorBrush _statusDefaultColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#000000")!;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws NullReferenceException on unboxing, and a boxed value of an
            // unrelated type throws InvalidCastException.
            var statusBackupHistory = (RestoreResultStatus)value;

            switch (statusBackupHistory)
            {
                // 準備中
                case RestoreResultStatus.Preparing:
                    return _statusPreparationingColor;

                // 実行中
                case RestoreResultStatus.Running:
                    return _statusRunningColor;

                // 完了
                case RestoreResultStatus.NoErrors:
                    // A restore that finished with no errors uses the default brush rather than a
                    // highlight.
                    return _statusDefaultColor;

                // 上記以外
                default:
                    return _statusIncompletedColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
