/*
 * Error reasons for deleting differences, with Japanese labels.
 */
using System.ComponentModel;

namespace GalmeRen.Core.Const;
public enum DiffCompareDeleteErrorStatus
{
    /// <summary>
    /// None's label is one NUL character, not empty.
    /// </summary>
    [Description("\0")]
    None = 0,

    [Description("通信エラー")]
    CommunicationError = 1,

    [Description("メモリ不足")]
    OutOfMemory = 2,

    [Description("未存在")]
    NotFound = 3,

    [Description("不慮の事態")]
    ETC = 4
}
