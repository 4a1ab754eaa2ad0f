/*
 * Maps a BackupHistoryStatus to the brush used for its status text. Each brush is built once per
 * converter instance from a hex string and reused by every conversion through that instance.
 * Incompleted and NotExecute share the same color value, and Pausing and Paused share one brush.
 * Any status without its own case falls to the default brush, and ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using GalmeRen.Core.Const;

namespace GalmeRen.Utils.Converters
{
    [ValueConversion(typeof(Enum), typeof(SolidColorBrush))]
    public class HistoryStatusToColorConverter : IValueConverter
    {
        // 変換で使用するブラシ
        // 未完了
        private readonly SolidColorBrush _statusIncompletedColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#D50000")!;

        // 未実行
        private readonly SolidColorBrush _statusNotExecuteColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#D50000")!;

        // 実行中
        private readonly SolidColorBrush _statusRunningColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#0EDD00")!;

        // 中断中
        private readonly SolidColorBrush _statusPauseColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF9F0A")!;

        // 実行待機中
        private readonly SolidColorBrush _statusWaitingColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#707070")!;

        // 準備中
        private readonly SolidColorBrush _statusPreparationingColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#2483FF")!;

        // 既定
        private readonly SolidColorBrush _statusDefaultColor = (SolidColorBrush)new BrushConverter().ConvertFromString("#000000")!;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws NullReferenceException on unboxing, and a boxed value of an
            // unrelated type throws InvalidCastException.
            var statusBackupHistory = (BackupHistoryStatus)value;

            switch (statusBackupHistory)
            {
                // 未完了
                case BackupHistoryStatus.Incompleted:
                    return _statusIncompletedColor;

                // 未実行
                case BackupHistoryStatus.NotExecute:
                    return _statusNotExecuteColor;

                // バックアップ中
                case BackupHistoryStatus.Running:
                    return _statusRunningColor;

                // 待機中
                case BackupHistoryStatus.Waiting:
                    return _statusWaitingColor;

                // 準備中
                case BackupHistoryStatus.Preparationing:
                    return _statusPreparationingColor;

                // バックアップ中断中
                case BackupHistoryStatus.Pausing:
                case BackupHistoryStatus.Paused:
                    return _statusPauseColor;

                // 上記以外
                default:
                    return _statusDefaultColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
