/*
 * Error reasons for a whole backup run, with Japanese Description labels; 0 to 6 and 10 to 13
 * match the per-item error enum, but 7 to 9 differ, with path length at 8 instead of 7.
 */
using System.ComponentModel;
namespace GalmeRen.Core.Const;
public enum BackupHistoryErrorStatus
{
    [Description("")]
    None = 0,

    [Description("中断")]
    Cancelled = 1,

    [Description("容量不足")]
    CapacityShortage = 2,

    [Description("禁止文字検出")]
    ForbiddenCharacter = 3,

    [Description("アクセス不可")]
    NoAuthority = 4,

    [Description("通信エラー")]
    CommunicationError = 5,

    [Description("メモリ不足")]
    MemoryShortage = 6,

    [Description("設定内容不正")]
    PreferenceFraud = 7,

    [Description("パス長超過")]
    PathLengthTooLong = 8,

    [Description("NDアクセス不可")]
    NetworkDriveInaccessible = 9,

    [Description("電源断による中断")]
    PowerOffInterruption = 10,

    [Description("ファイルサイズ超過")]
    FileSizeOver = 11,

    [Description("端末認証制限中")]
    TerminalAuthAccessRestrict = 12,

    [Description("フォルダ作成失敗")]
    FolderCreateError = 13,

    /// <summary>
    /// MoreThan2Error (98) reports that several errors occurred in one run.
    /// </summary>
    [Description("複数エラー発生")]
    MoreThan2Error = 98,

    [Description("不慮の事態")]
    UnexpectedError = 99,
}
