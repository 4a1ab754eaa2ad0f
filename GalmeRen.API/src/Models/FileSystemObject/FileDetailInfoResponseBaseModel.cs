/*
 * Holds the details of one file or folder as the server returns them in XML. Each raw value is
 * bound to an element name through XmlElement, and the tag list is bound to a tags/tag array.
 * Flags arrive as strings and are stored as strings. Read-only Is… properties turn them into
 * Booleans on every read through the ToBool extension, and XmlIgnore keeps those properties out of
 * serialization. SetFileDetailInfoResponseInnerModel can fill the record from an inner model
 * instead of from XML. Because the flags are computed, setting a raw string is enough to change
 * the matching Boolean.
 */
using GalmeRen.API.Utils;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject
{
    /// <summary>
    /// フォルダ情報取得のレスポンス
    /// </summary>
    public record FileDetailInfoResponseBaseModel
    {
        /// <summary>
        /// ファイル・フォルダのID
        /// </summary>
        [XmlElement("file_id")]
        public String? ObjectId { get; set; }

        /// <summary>
        /// セキュリティフォルダからの相対パス
        /// </summary>
        [XmlElement("file_path")]
        public String? FilePath { get; set; }

        /// <summary>
        /// オブジェクトIDで記録されたフルパス
        /// </summary>
        [XmlElement("file_id_path")]
        public String? FileIdPath { get; set; }

        /// <summary>
        /// フォルダ判別フラグ
        /// </summary>
        [XmlElement("folder_flg")]
        public String? FolderFlg { get; set; }

        /// <summary>
        /// フォルダ判別フラグ
        /// </summary>
        [XmlIgnore]
        public Boolean IsFolder => FolderFlg!.ToBool(1, 2);

        /// <summary>
        /// ファイル・フォルダ名
        /// </summary>
        [XmlElement("file_name")]
        public String? FileName { get; set; }

        /// <summary>
        /// オブジェクト登録時刻
        /// </summary>
        [XmlElement("save_time")]
        public String? SaveTime { get; set; }

        /// <summary>
        /// オブジェクト更新時刻
        /// </summary>
        [XmlElement("modified_time")]
        public String? ModifiedTime { get; set; }

        /// <summary>
        /// オブジェクトサイズ
        /// </summary>
        [XmlElement("file_size")]
        public Int64 FileSize { get; set; }

        /// <summary>
        /// 拡張子
        /// </summary>
        [XmlElement("extension")]
        public String? Extension { get; set; }

        /// <summary>
        /// サムネイル画像 URL
        /// </summary>
        [XmlElement("thumb_url")]
        public String? ThumbUrl { get; set; }

        /// <summary>
        /// プレビュー画像 URL
        /// </summary>
        [XmlElement("preview_url")]
        public String? PreviewUrl { get; set; }

        /// <summary>
        /// 共有状態
        /// </summary>
        [XmlElement("share_status")]
        public String? ShareStatus { get; set; }

        /// <summary>
        /// 共有状態フラグ
        /// </summary>
        [XmlIgnore]
        public Boolean IsShared => ShareStatus!.ToBool();

        /// <summary>
        /// 自動削除有効フラグ
        /// </summary>
        [XmlElement("auto_delete")]
        public String? AutoDelete { get; set; }

        /// <summary>
        /// 自動削除有効フラグ
        /// </summary>
        [XmlIgnore]
        public Boolean IsEnableAutoDelete => AutoDelete!.ToBool();

        /// <summary>
        /// 自動削除予約日時
        /// </summary>
        [XmlElement("auto_delete_date")]
        public String? AutoDeleteDate { get; set; }

        /// <summary>
        /// 自動削除スケジュール状態
        /// </summary>
        [XmlElement("auto_delete_state")]
        public String? AutoDeleteState { get; set; }

        /// <summary>
        /// 自動削除スケジュール状態
        /// </summary>
        [XmlIgnore]
        public Boolean IsAutoDeleting => AutoDeleteState!.ToBool();

        /// <summary>
        /// オブジェクトのファイル添付権限
        /// </summary>
        [XmlElement("attachment")]
        public String? Attachment { get; set; }

        /// <summary>
        /// オブジェクトのファイル添付権限
        /// </summary>
        [XmlIgnore]
        public Boolean IsAttached => Attachment!.ToBool();

        /// <summary>
        /// 閲覧専用フラグ
        /// </summary>
        [XmlElement("view_only")]
        public String? ViewOnly { get; set; }

        /// <summary>
        /// 閲覧専用フラグ
        /// </summary>
        [XmlIgnore]
        public Boolean IsViewOnly => ViewOnly!.ToBool();

        /// <summary>
        /// プレビューデータ
        /// </summary>
        [XmlElement("preview")]
        public String? Preview_base64 { get; set; }

        /// <summary>
        /// アカウントID
        /// </summary>
        [XmlElement("account_id")]
        public String? AccountId { get; set; }

        /// <summary>
        /// フォルダ情報をセットする
        /// </summary>
        public void SetFileDetailInfoResponseInnerModel(FileDetailInfoResponseInnerModel model)
        {
            // Copies the inner model field by field, and the inner model's FileId lands in
            // ObjectId. AccountId is not assigned here, so it keeps whatever value the record held
            // before the call. The derived Is… flags need no copying because they are recomputed
            // from the raw strings copied below.
            ObjectId = model.FileId;
            FilePath = model.FilePath;
            FileIdPath = model.FileIdPath;
            // FolderFlg feeds IsFolder, which passes 1 and 2 to ToBool, while the other flags call
            // it with its defaults.
            FolderFlg = model.FolderFlg;
            FileName = model.FileName;
            SaveTime = model.SaveTime;
            ModifiedTime = model.ModifiedTime;
            FileSize = model.FileSize;
            Extension = model.Extension;
            ThumbUrl = model.ThumbUrl;
            PreviewUrl = model.PreviewUrl;
            // ShareStatus, AutoDelete, AutoDeleteState, ViewOnly and Attachment are the raw
            // strings behind IsShared, IsEnableAutoDelete, IsAutoDeleting, IsViewOnly and
            // IsAttached, so these assignments also decide those flags.
            ShareStatus = model.ShareStatus;
            AutoDelete = model.AutoDelete;
            AutoDeleteDate = model.AutoDeleteDate;
            AutoDeleteState = model.AutoDeleteState;
            ViewOnly = model.ViewOnly;
            Attachment = model.Attachment;
            // The tag list is taken as the inner model holds it. The Tags property it fills is
            // declared after this method and is serialized as a tags element with one tag child
            // per SecurityTagModel.
            Tags = model.Tags;
            // The inner model holds the preview as a nested object, so only its PreviewData value
            // is kept, flattening it into the single preview string this record exposes.
            Preview_base64 = model.Preview_base64.PreviewData;
        }

        /// <summary>
        /// タグ情報
        /// </summary>
        [XmlArray("tags")]
        [XmlArrayItem("tag", typeof(SecurityTagModel))]
        public List<SecurityTagModel>? Tags { get; set; }
    }
}
