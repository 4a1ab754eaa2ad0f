using System.Xml;
using System.Xml.Serialization;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// アカウント内のファイルシステム内のオブジェクトの情報取得の内部模型
/// </summary>
[Serializable]
[XmlRoot("file")]
public record FetchAllObjectInfoInnerModel
{
    /// <summary>
    /// アカウントID
    /// </summary>
    [XmlElement("account_id")]
    public string AccountId { get; set; }

    /// <summary>
    /// ファイルシステム上のオブジェクトID
    /// </summary>
    [XmlElement("file_id")]
    public string ObjectId { get; set; }

    /// <summary>
    /// ファイルシステム上のパス
    /// </summary>
    [XmlElement("file_path")]
    public string FilePath { get; set; }

    /// <summary>
    /// ファイルシステム上のオブジェクトIDで構成しているパス
    /// </summary>
    [XmlElement("file_id_path")]
    public string ObjectIdPath { get; set; }

    /// <summary>
    /// ファイルシステム上のパス(ニックネーム付き)
    /// </summary>
    [XmlElement("file_path_with_nickname")]
    public string FilePathWithNickname { get; set; }

    /// <summary>
    /// ファイルシステム上のオブジェクトタイプの生値
    /// </summary>
    [XmlElement("file_type")]
    public int FolderTypeRaw { get; set; }

    /// <summary>
    /// ファイルシステム上のオブジェクトタイプ
    /// </summary>
    [XmlIgnore]
    public ServerUploadedObjectType FolderType { get; set; }

    /// <summary>
    /// 親ファイルシステムオブジェクトタイプの生値
    /// </summary>
    [XmlElement("parent_file_type")]
    public int ParentFolderTypeRaw { get; set; }

    /// <summary>
    /// 親ファイルシステムオブジェクトタイプ
    /// </summary>
    [XmlIgnore]
    public ServerUploadedObjectType ParentFolderType { get; set; }

    /// <summary>
    /// ストレージサブフォルダ
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder { get; set; }

    /// <summary>
    /// オブジェクト名
    /// </summary>
    [XmlElement("file_name")]
    public string FileName { get; set; }

    /// <summary>
    /// オブジェクトのセーブ時間の生値
    /// </summary>
    [XmlElement("save_time")]
    public string SaveTimeRaw { get; set; }

    /// <summary>
    /// オブジェクトの更新時間の生値
    /// </summary>
    [XmlElement("modified_time")]
    public string ModifiedTimeRaw { get; set; }

    /// <summary>
    /// オブジェクトサイズ
    /// </summary>
    [XmlElement("file_size")]
    public long FileSize { get; set; }

    /// <summary>
    /// サムネイルのURL
    /// </summary>
    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; }

    /// <summary>
    /// プレビューのURL
    /// </summary>
    [XmlElement("preview_url")]
    public string PreviewUrl { get; set; }

    /// <summary>
    /// 共有状態
    /// </summary>
    [XmlElement("share_status")]
    public int ShareStatus { get; set; }

    /// <summary>
    /// 排他状態
    /// </summary>
    [XmlElement("exclusion")]
    public int Exclusion { get; set; }

    /// <summary>
    /// 拡張子
    /// </summary>
    [XmlElement("extension")]
    public string Extension { get; set; }

    /// <summary>
    /// 自動削除
    /// </summary>
    [XmlElement("auto_delete")]
    public int IsEnableAutoDelete { get; set; }

    /// <summary>
    /// 自動削除可能
    /// </summary>
    [XmlElement("auto_delete_propriety")]
    public int IsAutoDeletable { get; set; }

    /// <summary>
    /// フォルダか
    /// </summary>
    [XmlElement("folder_flg")]
    public int IsFolderRaw { get; set; }

    /// <summary>
    /// Officeフォーマットに対応しているか
    /// </summary>
    [XmlElement("office_support_file")]
    public int IsOfficeSuuportedFileRaw { get; set; }

    /// <summary>
    /// プレビュー可能画像か
    /// </summary>
    [XmlElement("preview_support_file")]
    public int IsSupportPreviewImageRaw { get; set; }

    /// <summary>
    /// ニックネーム
    /// </summary>
    [XmlElement("nickname")]
    public string Nickname { get; set; }

    /// <summary>
    /// ログインID
    /// </summary>
    [XmlElement("login_id")]
    public string LoginId { get; set; }
}
