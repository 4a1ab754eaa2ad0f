using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Azukereから削除したオブジェクトの情報を定義する
/// </summary>
[Serializable]
[XmlRoot("file")]
public record DeleteSyncFolderInfo
{
    /// <summary>
    /// オブジェクトID
    /// </summary>
    [XmlElement("file_id")]
    public string? ObjectId { get; set; }

    /// <summary>
    /// フォルダ名
    /// </summary>
    [XmlElement("folder_name")]
    public string? FolderName { get; set; }

    /// <summary>
    /// フォルダの容量制限
    /// </summary>
    [XmlElement("limit_capacity")]
    public required int LimitCapacity { get; set; }

    /// <summary>
    /// フォルダの使用容量
    /// </summary>
    [XmlElement("used_capacity")]
    public string? UsedCapacity { get; set; }
}
