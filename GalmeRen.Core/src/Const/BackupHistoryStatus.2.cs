/*
 * States of a backup run with Japanese Description labels; values are implicit, Running 0 to
 * Preparationing 7, so reordering members renumbers them.
 */
using System.ComponentModel;
namespace GalmeRen.Core.Const;

public enum BackupHistoryStatus
{
    [Description("実行中")]
    Running,

    [Description("完了")]
    Completed,

    [Description("未完了")]
    Incompleted,

    [Description("未実行")]
    NotExecute,

    [Description("待機中")]
    Waiting,

    [Description("一時停止処理中")]
    Pausing,

    [Description("一時停止中")]
    Paused,

    [Description("準備中")]
    Preparationing,
}
