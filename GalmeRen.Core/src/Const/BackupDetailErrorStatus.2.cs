/*
 * Error reasons for a single backup item, each with a Japanese Description label for display.
 */
using System.ComponentModel;
namespace GalmeRen.Core.Const;

public enum BackupDetailErrorStatus
{
    [Description("")]
    None = 0,

    [Description("中断")]
    Cancel = 1,

    [Description("容量不足")]
    CapacityShortage = 2,

    [Description("禁止文字検出")]
    ProhibitedCharacters = 3,

    [Description("アクセス不可")]
    NoAuthority = 4,

    [Description("通信エラー")]
    CommunicationError = 5,

    [Description("メモリ不足")]
    OutOfMemory = 6,

    [Description("パス長超過")]
    PathLengthTooLong = 7,

    /// <summary>
    /// Numbers jump from 7 to 10, so 8 and 9 have no member and no label.
    /// </summary>
    [Description("電源断による中断")]
    PowerOffInterruption = 10,

    [Description("ファイルサイズ超過")]
    FileSizeOver = 11,

    [Description("端末認証制限中")]
    TerminalAuthAccessRestrict = 12,

    [Description("フォルダ作成失敗")]
    FolderCreateError = 13,

    /// <summary>
    /// ETC (99) is the catch-all for unexpected failures.
    /// </summary>
    [Description("不慮の事態")]
    ETC = 99,
}
