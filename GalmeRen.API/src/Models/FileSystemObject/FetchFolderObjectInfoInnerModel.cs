using System;
using System.Xml.Serialization;

using GalmeRen.API.Utils;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
///     項目情報取得API の項目情報内部モデル。
/// </summary>
[Serializable ()]
[XmlRoot ("folder")]
public record FetchFolderObjectInfoInnerModel {
    /// <summary>
    ///     アカウント ID を格納する生データ。
    /// </summary>
    [XmlElement ("account_id")]
    public string AccountId { get; set; }
    /// <summary>
    ///     項目 ID を格納する生データ。
    /// </summary>
    [XmlElement ("file_id")]
    public string FolderId { get; set; }
    /// <summary>
    ///     項目パスを格納する生データ。
    /// </summary>
    [XmlElement ("file_path")]
    public string FolderPath { get; set; }
    /// <summary>
    ///     ID パスを格納する生データ。
    /// </summary>
    [XmlElement ("file_id_path")]
    public string FolderIdPath { get; set; }
    /// <summary>
    ///     ニックネームつきパスを格納する生データ。
    /// </summary>
    [XmlElement ("file_path_with_nickname")]
    public string FolderPathWithNickname { get; set; }
    /// <summary>
    ///     項目タイプを格納する生データ。
    /// </summary>
    [XmlElement ("file_type")]
    public string FolderType { get; set; }
    /// <summary>
    ///     親項目タイプを格納する生データ。
    /// </summary>
    [XmlElement ("parent_file_type")]
    public string ParentFolderType { get; set; }
    /// <summary>
    ///     使用フォルダサイズを格納する生データ。
    /// </summary>
    [XmlElement ("storage_sub_folder")]
    public int StorageSubFolder { get; set; }
    /// <summary>
    ///     フォルダの全体のサイズを格納する生データ。
    /// </summary>
    [XmlElement ("storage_folder")]
    public int StorageFolder { get; set; }
    /// <summary>
    ///     項目名を格納する生データ。
    /// </summary>
    [XmlElement ("folder_name")]
    public string FolderName { get; set; }
    /// <summary>
    ///     アップロード時刻を格納する生データ。
    /// </summary>
    [XmlElement ("save_time")]
    public string SaveTimeStr { get; set; }
    /// <summary>
    ///     アップロード時刻を格納するデータ。
    /// </summary>
    [XmlIgnore]
    public DateTime SaveTime => DateTime.Parse (SaveTimeStr);
    /// <summary>
    ///     サムネイル URL を格納する生データ。
    /// </summary>
    [XmlElement ("thumb_url")]
    public string ThumbUrl { get; set; }
    /// <summary>
    ///     共有状態を格納する生データ。
    /// </summary>
    [XmlElement ("share_status")]
    public int ShareStatus { get; set; }
    /// <summary>
    ///     ニックネームを格納する生データ。
    /// </summary>
    [XmlElement ("nickname")]
    public string Nickname { get; set; }
    /// <summary>
    ///     ログイン ID を格納する生データ。
    /// </summary>
    [XmlElement ("login_id")]
    public string LoginId { get; set; }
    /// <summary>
    ///     閲覧モードかどうかを格納する生データ。
    /// </summary>
    [XmlElement ("view_only")]
    public int ViewOnly { get; set; }
    /// <summary>
    ///     閲覧モードかどうかを格納するデータ。
    /// </summary>
    [XmlIgnore]
    public bool IsViewOnly => ViewOnly.ToString ().ToBool (1, 0);
    /// <summary>
    ///     自動削除設定を格納する生データ。
    /// </summary>
    [XmlElement ("auto_delete")]
    public int AutoDelete { get; set; }
    /// <summary>
    ///     自動削除設定を格納するデータ。
    /// </summary>
    [XmlIgnore]
    public bool IsEnableAutoDelete => AutoDelete.ToString ().ToBool (1, 0);
    /// <summary>
    ///     ダウンロード制限設定を格納する生データ。
    /// </summary>
    [XmlElement ("file_placement_limit")]
    public int FilePlacementLimit { get; set; }
    /// <summary>
    ///     ダウンロード制限設定を格納するデータ。
    /// </summary>
    [XmlIgnore]
    public bool CanDownload => FilePlacementLimit.ToString ().ToBool (1, 0);

    /// <summary>
    ///     自動削除設定 (フォルダ単位) を格納する生データ。
    /// </summary>
    [XmlElement ("auto_delete_propriety")]
    public int AutoDeletePropriety { get; set; }
    /// <summary>
    ///     自動削除設定 (フォルダ単位) を格納するデータ。
    /// </summary>
    [XmlIgnore]
    public bool IsAutoDeletePropriety => AutoDeletePropriety.ToString ().ToBool (1, 0);
    /// <summary>
    ///     予約削除日を格納する生データ。
    /// </summary>
    [XmlElement ("auto_delete_date")]
    public string AutoDeleteDate { get; set; }
    /// <summary>
    ///     予約削除に関する状態を格納する生データ。
    /// </summary>
    [XmlElement ("auto_delete_state")]
    public string AutoDeleteState { get; set; }
    /// <summary>
    ///     共有フォルダの管理者状態を格納する生データ。
    /// </summary>
    [XmlElement ("sync_configuration")]
    public int SyncConfiguration { get; set; }
    /// <summary>
    ///     共有フォルダの管理者状態を格納するデータ。
    /// </summary>
    [XmlIgnore]
    public bool IsSyncFolderCreator => SyncConfiguration.ToString ().ToBool (0, 1);
}
