/*
 * Run states of an automatic backup with Japanese Description labels; values are implicit, from
 * None (0, empty label) to Completed (6).
 */
using System.ComponentModel;

namespace GalmeRen.Core.Const;
public enum AutoBackupExecStatus
{
    [Description("")]
    None,

    [Description("準備中")]
    Preparing,

    [Description("実行中")]
    Running,

    [Description("待機中")]
    Waiting,

    [Description("一時停止処理中")]
    Pausing,

    [Description("一時停止中")]
    Paused,

    [Description("完了")]
    Completed
}
