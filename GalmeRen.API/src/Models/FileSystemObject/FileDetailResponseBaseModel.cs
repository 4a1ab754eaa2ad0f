/*
 * Holds the detail fields of one stored file or folder, each bound to an XML element of a detail
 * response, and derives typed views from the raw string codes on every read. Flag strings become
 * booleans by passing the flag and a pair of numeric codes to the shared ToBool extension; the
 * sync flag passes its codes in reverse order to the other flags. The storage subfolder code maps
 * "4" to DeviceFolder and "9" to OtherFolder, while any other value, null included, gives None.
 * SetFileDetailResponseInnerModel fills the stored properties from an inner response model, and
 * the derived properties then follow without a separate refresh step.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Utils;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// ファイル詳細情報レスポンスの基底モデルです。
/// </summary>
public record FileDetailResponseBaseModel
{
    /// <inheritdoc />
    public FileDetailResponseBaseModel() : base()
    {
    }

    /// <summary>
    /// オブジェクトIDを取得または設定します。
    /// </summary>
    [XmlElement("file_id")]
    public string? ObjectId { get; set; }

    /// <summary>
    /// フォルダパスを取得または設定します。
    /// </summary>
    [XmlElement("file_path")]
    public string? FilePath { get; set; }

    /// <summary>
    /// オブジェクトIDパスを取得または設定します。
    /// </summary>
    [XmlElement("file_id_path")]
    public string? FileIdPath { get; set; }

    /// <summary>
    /// オブジェクト種別の値を取得または設定します。
    /// </summary>
    [XmlElement("file_type")]
    public string? FileType { get; set; }

    /// <summary>
    /// 親オブジェクトの種別を取得または設定します。
    /// </summary>
    [XmlElement("parent_file_type")]
    public string? ParentFileType { get; set; }

    /// <summary>
    /// ストレージルートフォルダを取得または設定します。
    /// </summary>
    [XmlElement("storage_folder")]
    public string? StorageFolder { get; set; }

    /// <summary>
    /// ストレージサブフォルダ名を取得または設定します。
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public string StorageSubFolder { get; set; }

    /// <summary>
    /// ストレージサブフォルダ種別を取得します。
    /// </summary>
    [XmlIgnore]
    public ServerUploadedRootFolderType StorageSubFoldertype =>
        StorageSubFolder switch
        {
            "4" => ServerUploadedRootFolderType.DeviceFolder,
            "9" => ServerUploadedRootFolderType.OtherFolder,
            _ => ServerUploadedRootFolderType.None,
        };

    /// <summary>
    /// フォルダフラグを取得または設定します。
    /// (1:フォルダ 2:ファイル)
    /// </summary>
    [XmlElement("folder_flg")]
    public string FolderFlg { get; set; }

    /// <summary>
    /// フォルダかどうかを「folder_flg」をチェックして取得します。
    /// (true:フォルダ false:ファイル)
    /// </summary>
    [XmlIgnore]
    public bool IsFolder => FolderFlg.ToBool(1, 2);

    /// <summary>
    /// オブジェクト名を取得または設定します。
    /// </summary>
    [XmlElement("file_name")]
    public string? FileName { get; set; }

    /// <summary>
    /// オブジェクトの登録日時を取得または設定します。
    /// ※書式は「yyyyMMddHHmmss」です。
    /// </summary>
    [XmlElement("save_time")]
    public string? SaveTime { get; set; }

    /// <summary>
    /// オブジェクトの最終更新日を取得または設定します。
    /// ※書式は「yyyyMMddHHmmss」です。
    /// </summary>
    [XmlElement("modified_time")]
    public string? ModifiedTime { get; set; }

    /// <summary>
    /// オブジェクトのサイズを取得または設定します。
    /// </summary>
    [XmlElement("file_size")]
    public long FileSize { get; set; }

    /// <summary>
    /// ファイルの拡張子を取得または設定します。
    /// </summary>
    [XmlElement("extension")]
    public string? Extension { get; set; }

    /// <summary>
    /// ファイルのサムネイルURLを取得または設定します。
    /// </summary>
    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; }

    /// <summary>
    /// ファイルのプレビューURLを取得または設定します。
    /// </summary>
    [XmlElement("preview_url")]
    public string PreviewUrl { get; set; }

    /// <summary>
    /// オブジェクトの共有状態を取得または設定します。
    /// (1:あり、0:なし)
    /// </summary>
    [XmlElement("share_status")]
    public string ShareStatus { get; set; }

    /// <summary>
    /// オブジェクトの共有状態かどうかを「share_status」をチェックして取得します。
    /// (true:共有している false:共有していない)
    /// </summary>
    [XmlIgnore]
    public bool IsShared => ShareStatus.ToBool(1, 0);

    /// <summary>
    /// オブジェクトの添付設定を取得または設定します。
    /// </summary>
    [XmlElement("attachment")]
    public string Attachment { get; set; } = "0";

    /// <summary>
    /// オブジェクトの添付設定をチェックして取得します。
    /// </summary>
    [XmlIgnore]
    public bool IsAttachment => Attachment.ToBool(1, 0);

    /// <summary>
    /// オブジェクトの閲覧設定を取得または設定します。
    /// </summary>
    [XmlElement("view_only")]
    public string ViewOnly { get; set; } = "0";

    /// <summary>
    /// オブジェクトの閲覧設定をチェックして取得します。
    /// </summary>
    [XmlIgnore]
    public bool IsViewOnly => ViewOnly.ToBool(1, 0);

    /// <summary>
    /// オブジェクトの自動削除を取得または設定します。
    /// </summary>
    [XmlElement("auto_delete")]
    public string AutoDelete { get; set; }

    /// <summary>
    /// 自動削除が有効かどうかをチェックして取得します。
    /// </summary>
    [XmlIgnore]
    public bool IsEnableAutoDelete => AutoDelete.ToBool(1, 0);

    /// <summary>
    /// オブジェクトの自動削除の削除予定日時を取得または設定します。
    /// ※書式は「yyyyMMddHHmmss」です。
    /// </summary>
    [XmlElement("auto_delete_date")]
    public string AutoDeleteDate { get; set; }

    /// <summary>
    /// オブジェクトの自動削除の状態を取得または設定します。
    /// </summary>
    [XmlElement("auto_delete_state")]
    public string AutoDeleteState { get; set; }

    /// <summary>
    /// オブジェクトの自動削除状態をチェックして取得します。
    /// </summary>
    [XmlIgnore]
    public bool IsAutoDeleting => AutoDeleteState.ToBool(1, 0);

    /// <summary>
    /// デバイス設定の有無を取得または設定します。
    /// </summary>
    [XmlElement("sync_configuration")]
    public string SyncConfiguration { get; set; }

    /// <summary>
    /// デバイス設定をチェックして取得します。
    /// </summary>
    /// <remarks>
    /// 「0」のときが有効です。
    /// 「1」のときは無効です。
    /// </remarks>
    [XmlIgnore]
    public bool IsSyncConfiguration => SyncConfiguration.ToBool(0, 1);

    /// <summary>
    /// モデルをセットします。
    /// </summary>
    /// <param name="model"></param>
    public void SetFileDetailResponseInnerModel(FileDetailResponseInnerModel model)
    {
        // Every stored property of this record is overwritten here, all 22 of them, so no value
        // left over from an earlier fill survives. The source field is named FileId while the
        // target is ObjectId. A null model throws a NullReferenceException on this first read,
        // before any property has changed.
        ObjectId = model.FileId;
        FilePath = model.FilePath;
        FileIdPath = model.FileIdPath;
        FileType = model.FileType;
        // IsFolder is computed from this value on each read, so copying FolderFlg is enough to
        // switch how the object is classified.
        FolderFlg = model.FolderFlg;
        FileName = model.FileName;
        SaveTime = model.SaveTime;
        ModifiedTime = model.ModifiedTime;
        // FileSize is a long, so the copied size is a number and not one of the string codes used
        // by the other fields.
        FileSize = model.FileSize;
        Extension = model.Extension;
        ThumbUrl = model.ThumbUrl;
        PreviewUrl = model.PreviewUrl;
        // IsShared reads this value with 1 and 0 as its codes.
        ShareStatus = model.ShareStatus;
        AutoDelete = model.AutoDelete;
        // Attachment and ViewOnly start as "0" on a new instance, but the source values replace
        // that default here, whatever they hold.
        Attachment = model.Attachment;
        ViewOnly = model.ViewOnly;
        // IsSyncConfiguration passes 0 and 1 to ToBool, the reverse of the other flags, so a
        // copied "0" is the enabled state.
        SyncConfiguration = model.SyncConfiguration;
        AutoDeleteDate = model.AutoDeleteDate;
        AutoDeleteState = model.AutoDeleteState;
        // StorageSubFolder drives StorageSubFoldertype. For example, a copied "9" gives
        // OtherFolder, and a copied "5" falls to the discard arm and gives None.
        StorageSubFolder = model.StorageSubFolder;
        ParentFileType = model.ParentFileType;
        // StorageFolder is the last field copied; the order of these assignments has no effect on
        // the result, because each line only sets one property.
        StorageFolder = model.StorageFolder;
    }
}
