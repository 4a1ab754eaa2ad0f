using GalmeRen.Core.Attributes;

namespace GalmeRen.Core.Const;

/// <summary>
/// バックアップサーバーに存在するフォルダの種類
/// </summary>

public enum StorageFolderType
{
    /// <summary>
    /// StringValue gives the server code; 4 is not defined here, so it has no member.
    /// </summary>
    [StringValue("0")]
    NotSetFolder = 0,

    /// <summary>
    /// マイフォルダ
    /// </summary>
    [StringValue("1")]
    MyFolder = 1,

    /// <summary>
    /// グループフォルダ
    /// </summary>
    [StringValue("2")]
    GroupFolder = 2,

    /// <summary>
    /// 自動バックアップフォルダ
    /// </summary>
    [StringValue("3")]
    AutoBackupFolder = 3,

    /// <summary>
    /// Explicit numbers keep server codes stable when members are reordered.
    /// </summary>
    [StringValue("5")]
    SyncFolder = 5,

}
