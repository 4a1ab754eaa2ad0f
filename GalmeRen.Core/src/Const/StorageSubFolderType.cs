using GalmeRen.Core.Attributes;

namespace GalmeRen.Core.Const;

/// <summary>
/// バックアップサーバーに存在する各フォルダの種類
/// </summary>

public enum StorageSubFolderType
{
    /// <summary>
    /// スマートフォンフォルダ
    /// </summary>
    [StringValue("1")]
    SmartPhoneFolder = 1,

    /// <summary>
    /// メール送信フォルダ
    /// </summary>
    [StringValue("2")]
    MailUploadFolder = 2,

    /// <summary>
    /// シークレットフォルダ
    /// </summary>
    [StringValue("3")]
    SecretFolder = 3,

    /// <summary>
    /// 機器フォルダ
    /// </summary>
    [StringValue("4")]
    DeviceFolder = 4,

    /// <summary>
    /// HGiTSpeedフォルダ
    /// </summary>
    [StringValue("5")]
    HgitSpeedFolder = 5,

    /// <summary>
    /// _azukerupolicy_infoフォルダ
    /// </summary>
    [StringValue("6")]
    AzukeruInfo = 6,

    /// <summary>
    /// FTPフォルダ
    /// </summary>
    [StringValue("7")]
    FTPFolder = 7,

    /// <summary>
    /// その他のフォルダ
    /// </summary>
    [StringValue("9")]
    OtherFolder = 9,

    /// <summary>
    /// 指定なし（管理画面対象外）
    /// </summary>
    [StringValue("0")]
    NotSetFolder = 0
}
