using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// ファイル情報
/// </summary>
[Serializable]
[XmlRoot("file")]
public record WithdrawalSyncFolderInfo
{
    /// <summary>
    /// フォルダ ファイルID
    /// </summary>
    [XmlElement("file_id")]
    public string ObjectId { get; set; } = default!;

    /// <summary>
    /// フォルダ 名
    /// </summary>
    [XmlElement("folder_name")]
    public string FolderName { get; set; } = default!;

    /// <summary>
    /// 契約容量
    /// </summary>
    [XmlElement("limit_capacity")]
    public int LimitCapacity { get; set; }

    /// <summary>
    /// 使用容量
    /// </summary>
    [XmlElement("used_capacity")]
    public string UsedCapacity { get; set; } = default!;

    /// <summary>
    /// ログイン ID
    /// </summary>
    [XmlElement("login_id")]
    public string LoginId { get; set; } = default!;

    /// <summary>
    /// Eメールアドレス
    /// </summary>
    [XmlElement("email")]
    public string Email { get; set; } = default!;
}
