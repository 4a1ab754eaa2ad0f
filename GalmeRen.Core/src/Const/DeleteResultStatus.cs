/*
 * Outcome states of a delete operation with Japanese Description labels for display.
 */
using System.ComponentModel;
namespace GalmeRen.Core.Const;
public enum DeleteResultStatus
{
    [Description("未実行")]
    None = 0,

    [Description("準備中")]
    Preparing = 1,

    [Description("実行中")]
    Running = 2,

    [Description("削除済み")]
    Deleted = 3,

    [Description("削除失敗")]
    Failed = 4,

    [Description("完了")]
    NoErrors = 5,

    /// <summary>
    /// Values 6 to 14 are incomplete outcomes; each label puts its reason on a second line after a
    /// newline, and access denial is split into non-OEM and OEM cases.
    /// </summary>
    [Description("未完了\n(アクセス不可OEM以外)")]
    AccessDenied = 6,

    [Description("未完了\n(アクセス不可OEM)")]
    AccessDeniedOEM = 7,

    [Description("未完了\n(通信エラー)")]
    CommunicationErr = 8,

    [Description("未完了\n(メモリ不足)")]
    OutOfMemory = 9,

    [Description("未完了\n(設定内容不正)")]
    InvalidSettings = 10,

    [Description("未完了\n（不慮の事態）")]
    OtherErr = 11,

    [Description("未完了\n(パス長超過 )")]
    TooLongPath = 12,

    [Description("未完了\n(NDアクセス不可)")]
    DeviceMountFailed = 13,

    [Description("未完了\n(中断)")]
    Canceled = 14
}
