using GalmeRen.API.Utils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// listFileObject_2.cgi で取得されるファイルシステムのオブジェクト情報<br />
/// &lt;file&gt;要素 (ファイル)、もしくは &lt;folder&gt;要素自体のモデル
/// </summary>
[Serializable]
[XmlRoot("file")]
public record SearchFileObjectInfoInnerModel {
    /// <summary>
    /// ファイルID
    /// </summary>
    /// <value>
    /// 19桁の数字
    /// </value>
    [XmlElement("file_id")]
    public string? FileId { get; set; }

    /// <summary>
    /// ファイルパス
    /// </summary>
    [XmlElement("file_path")]
    public string? FilePath { get; set; }

    /// <summary>
    /// フォルダIDパス
    /// </summary>
    [XmlElement("file_id_path")]
    public string? FileIdPath { get; set; }

    /// <summary>
    /// ファイルタイプ
    /// </summary>
    /// <value>
    /// "file" か "folder"
    /// </value>
    [XmlElement("file_type")]
    public string? FileType { get; set; }

    /// <summary>
    /// ファイルの格納されている親フォルダのファイルタイプ
    /// </summary>
    /// <value>
    /// "folder"
    /// </value>
    [XmlElement("parent_file_type")]
    public string? ParentFileType { get; set; }

    /// <summary>
    /// ストレージのサブフォルダ番号
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder { get; set; }

    /// <summary>
    /// ストレージのフォルダ番号
    /// </summary>
    [XmlElement("storage_folder")]
    public int StorageFolder { get; set; }

    /// <summary>
    /// ファイル名
    /// </summary>
    [XmlElement("file_name")]
    public string? FileName { get; set; }

    /// <summary>
    /// 登録日時（文字列表現も含む）
    /// </summary>
    [XmlElement("save_time")]
    public string? SaveTimeStr { get; set; }

    /// <summary>
    /// 登録日時
    /// </summary>
    [XmlIgnore]
    public DateTime SaveTime {
        // DateTime.Parse runs on every read and uses the current culture; a missing save_time
        // element leaves the string null and the getter throws instead of returning a default.
        get => DateTime.Parse(this.SaveTimeStr!);
    }

    /// <summary>
    /// 最終更新日時（文字列表現も含む）
    /// </summary>
    [XmlElement("modified_time")]
    public string? ModifiedTimeStr { get; set; }

    /// <summary>
    /// 最終更新日時
    /// </summary>
    [XmlIgnore]
    public DateTime ModifiedTime {
        // Same rule as SaveTime: parsed on each access with the current culture, so a null or
        // unparsable modified_time throws here rather than at deserialization.
        get => DateTime.Parse(this.ModifiedTimeStr!);
    }

    /// <summary>
    /// ファイルサイズ (in bytes)
    /// </summary>
    [XmlElement("file_size")]
    public long FileSize { get; set; }

    /// <summary>
    /// ファイルの拡張子
    /// </summary>
    [XmlElement("extension")]
    public string? Extension { get; set; }

    /// <summary>
    /// サムネイルURL
    /// </summary>
    [XmlElement("thumb_url")]
    public string? ThumbUrl { get; set; }

    /// <summary>
    /// プレビューURL
    /// </summary>
    [XmlElement("preview_url")]
    public string? PreviewUrl { get; set; }

    /// <summary>
    /// オブジェクトの公開状態
    /// </summary>
    /// <remarks>&lt;folder&gt; 要素のみに存在</remarks>
    /// <value>
    /// 1 = 公開<br />
    /// 0 = 非公開
    /// </value>
    [XmlElement("share_status")]
    public int ShareStatus { get; set; }

    /// <summary>
    /// 添付ファイルかどうか
    /// </summary>
    /// <value>
    /// 1 = 添付ファイル<br />
    /// 0 = 添付ファイルでない
    /// </value>
    [XmlElement("attachment")]
    public int Attachment { get; set; }

    /// <summary>
    /// <see cref="Attachment"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsAttachment {
        get {
            // The int flag is turned back into text so the shared string ToBool extension decides
            // truth; 1 maps to true and 0 to false as documented above.
            return this.Attachment.ToString().ToBool();
        }
    }

    /// <summary>
    /// ディレクトリ構造内で表示しないかどうかの設定
    /// </summary>
    /// <value>
    /// 1 = 非表示<br />
    /// 0 = 表示（除外されていない）
    /// </value>
    [XmlElement("exclusion")]
    public int Exclusion { get; set; }

    /// <summary>
    /// <see cref="Exclusion"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsExclusion {
        get {
            // Exclusion true means the entry is hidden in the directory view, so callers filtering
            // listings should test this flag, not the raw int.
            return this.Exclusion.ToString().ToBool();
        }
    }

    /// <summary>
    /// 閲覧禁止のマークの有無
    /// </summary>
    /// <value>
    /// 1 = 閲覧禁止<br />
    /// 0 = 閲覧許可
    /// </value>
    [XmlElement("view_only")]
    public int ViewOnly { get; set; }

    /// <summary>
    /// <see cref="ViewOnly"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsViewOnly {
        get {
            // Despite the name, ViewOnly 1 marks viewing as prohibited, so IsViewOnly true means
            // the entry may not be viewed.
            return this.ViewOnly.ToString().ToBool();
        }
    }

    /// <summary>
    /// 自動削除機能の有効化
    /// </summary>
    /// <value>
    /// 1 = 有効<br />
    /// 0 = 無効
    /// </value>
    [XmlElement("auto_delete")]
    public int AutoDelete { get; set; }

    /// <summary>
    /// <see cref="AutoDelete"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsEnableAutoDelete {
        get {
            return this.AutoDelete.ToString().ToBool();
        }
    }

    /// <summary>
    /// ファイル配置後から遠隔CtoD可能になるまでの時間
    /// </summary>
    /// <value>
    /// 0 = ファイル配置後から遠隔CtoD可能になるまでの時間の制限機能が無効。<br />
    /// 1 以上 = ファイル配置を反映するプロセスが遅くとも <see cref="FilePlacementLimit"/> 回以内に動作。
    /// </value>
    [XmlElement("file_placement_limit")]
    public int FilePlacementLimit { get; set; }

    /// <summary>
    /// <see cref="FilePlacementLimit"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool CanDownload {
        get {
            // FilePlacementLimit is a count, not a flag: 0 disables the limit and any value from 1
            // up is a round count, so converting it through ToBool only gives a clear answer for 0
            // and 1; values like 3 depend on how ToBool treats other strings.
            return this.FilePlacementLimit.ToString().ToBool();
        }
    }

    /// <summary>
    /// オンラインで表示可能なファイルからキャッシュ作成を行ったかどうか
    /// </summary>
    /// <value>
    /// 0 = まだキャッシュ作成を行っていない。<br />
    /// 1 = キャッシュ作成対象のファイルでオンライン表示が出来る状態。
    /// </value>
    [XmlElement("office_support_file")]
    public int OfficeSupportFile { get; set; }

    /// <summary>
    /// <see cref="OfficeSupportFile"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsOfficeSupportFile {
        get {
            return this.OfficeSupportFile.ToString().ToBool();
        }
    }

    /// <summary>
    /// PDFキャッシュファイルがあるかどうか
    /// </summary>
    /// <value>
    /// 0 = キャッシュファイルが作成できないか、HTML保存。<br />
    /// 1 = キャッシュファイルあり。
    /// </value>
    [XmlElement("preview_support_file")]
    public int PreviewSupportFile { get; set; }

    /// <summary>
    /// <see cref="PreviewSupportFile"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsPreviewSupportFile {
        get {
            // 0 covers both "no cache can be made" and "saved as HTML", so false here does not
            // tell those two cases apart.
            return this.PreviewSupportFile.ToString().ToBool();
        }
    }

    /// <summary>
    /// ファイルが期限付きで作成されているかどうか
    /// </summary>
    /// <value>
    /// 0 = 期限付きファイルでない。<br />
    /// 1 = 期限付きファイル。
    /// </value>
    [XmlElement("auto_delete_propriety")]
    public int AutoDeletePropriety { get; set; }

    /// <summary>
    /// <see cref="AutoDeletePropriety"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsAutoDeletePropriety {
        get {
            return this.AutoDeletePropriety.ToString().ToBool();
        }
    }

    /// <summary>
    /// 期限付きファイルの削除予定日
    /// </summary>
    /// <value>
    /// 削除予定日がない場合は -1
    /// </value>
    [XmlElement("auto_delete_date")]
    public string? AutoDeleteDate { get; set; }

    /// <summary>
    /// 期限付きファイルの状態
    /// </summary>
    /// <value>
    /// "WILL_BE_DELETE" = 削除予定<br />
    /// "DELETED" = 削除済み
    /// </value>
    [XmlElement("auto_delete_state")]
    public string? AutoDeleteState { get; set; }

    /// <summary>
    /// フォルダ同期対象かどうか
    /// </summary>
    /// <value>
    /// 0 = 同期設定されていない。<br />
    /// 1 = 同期設定がされている。
    /// </value>
    [XmlElement("sync_configuration")]
    public int SyncConfiguration { get; set; }

    /// <summary>
    /// <see cref="SyncConfiguration"/> プロパティの真偽値表現
    /// </summary>
    [XmlIgnore]
    public bool IsSyncFolderCreator {
        get {
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
            return this.SyncConfiguration.ToString().ToBool(0, 1);
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
        }
    }
}
