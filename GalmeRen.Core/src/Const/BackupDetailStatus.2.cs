/*
 * Per-item backup states with Japanese Description labels for display.
 */
using System.ComponentModel;
namespace GalmeRen.Core.Const;

public enum BackupDetailStatus
{
    [Description("")]
    None = 0,

    [Description("処理対象外")]
    NotApplicable = 1,

    [Description("アップロード中")]
    Uploading = 2,

    /// <summary>
    /// Complete is 4; no member takes the value 3.
    /// </summary>
    [Description("完了")]
    Complete = 4,

    [Description("未完了")]
    Incomplete = 5,

    [Description("待機中")]
    Wait = 6,

    [Description("リトライ")]
    Retry = 7,

    [Description("差分なし")]
    NoDifference = 8,

    [Description("未実行")]
    Unexecuted = 9,
}
