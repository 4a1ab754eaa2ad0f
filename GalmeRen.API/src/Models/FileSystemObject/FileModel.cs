using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
///     ファイルオブジェクトのモデル
/// </summary>
[Serializable]
[XmlRoot("file")]
public record FileModel
{
    /// <summary>
    ///     アカウント ID
    /// </summary>
    [XmlElement("account_id")]
    public string AccountId { get; set; }

    /// <summary>
    ///     ファイル ID
    /// </summary>
    [XmlElement("file_id")]
    public string FileId { get; set; }

    /// <summary>
    ///     ファイルパス
    /// </summary>
    [XmlElement("file_path")]
    public string FilePath { get; set; }

    /// <summary>
    ///     ファイル ID パス
    /// </summary>
    [XmlElement("file_id_path")]
    public string FileIdPath { get; set; }

    /// <summary>
    ///     ファイルパスとファイル名エイリアス
    /// </summary>
    [XmlElement("file_path_with_nickname")]
    public string FilePathWithNickname { get; set; }

    /// <summary>
    ///     ファイルタイプ
    /// </summary>
    [XmlElement("file_type")]
    public int FileType { get; set; }

    /// <summary>
    ///     親ファイルタイプ
    /// </summary>
    [XmlElement("parent_file_type")]
    public int ParentFileType { get; set; }

    /// <summary>
    ///     お預かりサブフォルダの番号
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder { get; set; }

    /// <summary>
    ///     お預かりサブフォルダのフォルダ名
    /// </summary>
    [XmlElement("storage_folder")]
    public string StorageFolder { get; set; }

    /// <summary>
    ///     ファイル名
    /// </summary>
    [XmlElement("file_name")]
    public string FileName { get; set; }

    /// <summary>
    ///     ファイル保存日時
    /// </summary>
    [XmlElement("save_time")]
    public string SaveTime { get; set; }

    /// <summary>
    ///     ファイル最終更新日時
    /// </summary>
    [XmlElement("modified_time")]
    public string ModifiedTime { get; set; }

    /// <summary>
    ///     ファイルサイズ
    /// </summary>
    [XmlElement("file_size")]
    public long FileSize { get; set; }

    /// <summary>
    ///     ファイル拡張子
    /// </summary>
    [XmlElement("extension")]
    public string Extension { get; set; }

    /// <summary>
    ///     サムネイル表示用画像取得 URI
    /// </summary>
    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; }

    /// <summary>
    ///     プレビュー画像取得 URI
    /// </summary>
    [XmlElement("preview_url")]
    public string PreviewUrl { get; set; }

    /// <summary>
    ///     共有状態
    /// </summary>
    [XmlElement("share_status")]
    public int ShareStatus { get; set; }

    /// <summary>
    /// Maps the "exclusion" element as a plain int; only the number is stored, with no meaning
    /// attached to particular values here. If the element is missing from the XML, XmlSerializer
    /// leaves the property at 0, so 0 may mean either a sent zero or an absent element. A value
    /// that is not a valid int makes deserialization throw rather than fall back to a default.
    /// </summary>
    [XmlElement("exclusion")]
    public int Exclusion { get; set; }

    /// <summary>
    ///     自動削除ステータス
    /// </summary>
    [XmlElement("auto_delete")]
    public int AutoDelete { get; set; }

    /// <summary>
    ///     Office サポートファイル判定
    /// </summary>
    [XmlElement("office_support_file")]
    public int OfficeSupportFile { get; set; }

    /// <summary>
    ///     プレビューサポートファイル判定
    /// </summary>
    [XmlElement("preview_support_file")]
    public int PreviewSupportFile { get; set; }

    /// <summary>
    ///     自動削除の設定があるかどうか
    /// </summary>
    [XmlElement("auto_delete_propriety")]
    public int AutoDeletePropriety { get; set; }

    /// <summary>
    ///     自動削除日
    /// </summary>
    [XmlElement("auto_delete_date")]
    public string AutoDeleteDate { get; set; }

    /// <summary>
    ///     自動削除状態
    /// </summary>
    [XmlElement("auto_delete_state")]
    public int AutoDeleteState { get; set; }
}
