/*
 * Progress of a difference delete: not run (0), deleting, deleted, failed.
 */
using System.ComponentModel;
namespace GalmeRen.Core.Const;
public enum DiffCompareDeleteStatus
{
    [Description("未実行")]
    None = 0,

    [Description("削除中")]
    Deleting = 1,

    [Description("削除済み")]
    Deleted = 2,

    [Description("削除失敗")]
    Failed = 3
}
