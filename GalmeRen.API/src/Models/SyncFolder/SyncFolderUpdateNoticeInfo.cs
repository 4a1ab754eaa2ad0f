using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// フォルダ ファイル内容
/// </summary>
[Serializable]
[XmlRoot("folder")]
public record SyncFolderUpdateNoticeInfo
{
    /// <summary>
    /// フォルダ ファイルID
    /// </summary>
    [XmlElement("file_id")]
    public string ObjectId { get; set; }

    /// <summary>
    /// フォルダ パス
    /// </summary>
    [XmlElement("file_path")]
    public string FilePath { get; set; }

    /// <summary>
    /// フォルダ ファイルID パス
    /// </summary>
    [XmlElement("file_id_path")]
    public string ObjectIdPath { get; set; }

    /// <summary>
    /// フォルダ 種別
    /// </summary>
    [XmlElement("file_type")]
    public int FileType { get; set; }

    /// <summary>
    /// 親フォルダ 種別
    /// </summary>
    [XmlElement("parent_file_type")]
    public string ParentFileType { get; set; }

    /// <summary>
    /// ストレージ 使用容量　(サブ　フォルダ)
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder { get; set; }

    /// <summary>
    /// ストレージ 使用容量　(フォルダ)
    /// </summary>
    [XmlElement("storage_folder")]
    public int StorageFolder { get; set; }

    /// <summary>
    /// フォルダ 名
    /// </summary>
    [XmlElement("folder_name")]
    public string FolderName { get; set; }

    /// <summary>
    /// 作成日付
    /// </summary>
    [XmlElement("create_date")]
    public string CreateDate { get; set; }

    /// <summary>
    /// 更新日付
    /// </summary>
    [XmlElement("update_date")]
    public string UpdateDate { get; set; }

    /// <summary>
    /// サムネイル URL
    /// </summary>
    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; }

    /// <summary>
    /// 同期情報
    /// </summary>
    [XmlElement("sync_configuration")]
    public int SyncConfiguration { get; set; }
}
