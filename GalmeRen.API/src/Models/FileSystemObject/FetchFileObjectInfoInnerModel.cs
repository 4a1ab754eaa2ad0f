using System.Xml.Serialization;

using GalmeRen.API.Utils;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// ファイル管理で使用するファイルの情報を取得APIで取得するXMLの要素（ファイルまたはフォルダ）の要素を格納するレコードです。
/// このレコードは<see cref="FetchFileObjectInfoResponseModel"/>のデータの暗黙的な型変換演算子では暗黙的な型変換を行うことができません。
/// このレコードから新しく別のレコードを生成する場合、<see href="https://learn.microsoft.com/ja-jp/dotnet/csharp/language-reference/proposals/csharp-9.0/records?#inheritance">継承をサポートしているため、非密封レコードの仕様</see>がXMLシリアライズとシリアライズした際のJSONデータとの整合性を崩してしまいます。
/// そのため、新しいレコードへ型変換を行う際は新しく型変換演算子を<see cref="FetchFileObjectInfoResponseModel"/>へ実装する必要があります。
/// </summary>
[Serializable]
[XmlRoot("file")]
public record FetchFileObjectInfoInnerModel
{
    /// <summary>
    /// ユーザーのアカウントIDを取得します。
    /// </summary>
    [XmlElement("account_id")]
    public string AccountId { get; set; }

    /// <summary>
    /// ファイルの CHIGUSA NO（一意な識別子: ファイルID）を取得します。
    /// </summary>
    [XmlElement("file_id")]
    public string FileId { get; set; }

    /// <summary>
    /// ファイルパスを取得します。
    /// </summary>
    [XmlElement("file_path")]
    public string FilePath { get; set; }

    /// <summary>
    /// CHIGUSA NO によるファイルパスを取得します。
    /// </summary>
    [XmlElement("file_id_path")]
    public string FileIdPath { get; set; }

    /// <summary>
    /// ニックネーム付きのファイルパスを取得します。
    /// </summary>
    [XmlElement("file_path_with_nickname")]
    public string FilePathWithNickname { get; set; }

    /// <summary>
    /// ファイルの種類を取得します。
    /// ファイルを表す場合は "file"、フォルダを表す場合は "folder" の文字列を返します。
    /// </summary>
    [XmlElement("file_type")]
    public string FileType { get; set; }

    /// <summary>
    /// 取得対象の親ファイルの種類を取得します。
    /// ファイル管理の最上位フォルダの場合、空の文字列列を返します。
    /// </summary>
    [XmlElement("parent_file_type")]
    public string ParentFileType { get; set; }

    /// <summary>
    /// サブフォルダのファイルID（CHIGUSA NO）を取得します。
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder { get; set; }

    /// <summary>
    /// 親ファイルの数値ファイルIDを取得します。
    /// </summary>
    [XmlElement("storage_folder")]
    public int StorageFolder { get; set; }

    /// <summary>
    /// ファイル名を取得します。
    /// </summary>
    [XmlElement("file_name")]
    public string FileName { get; set; }

    /// <summary>
    /// ファイルの登録日時を表す文字列を取得します。
    /// </summary>
    [XmlElement("save_time")]
    public string SaveTimeStr { get; set; }

    /// <summary>
    /// ファイルの登録日時を取得します。
    /// </summary>
    [XmlIgnore]
    public DateTime SaveTime
    {
        // This parses save_time again on every read, using the current culture. A missing or empty
        // element throws here rather than during deserialization, because the string property
        // itself accepts any text.
        get => DateTime.Parse(SaveTimeStr);
    }

    /// <summary>
    /// ファイルの最終更新日時を表す文字列を取得します。フォルダを表す場合は空文字を返します。
    /// </summary>
    [XmlElement("modified_time")]
    public string ModifiedTimeStr { get; set; }

    /// <summary>
    /// ファイルの最終更新日時を取得します。
    /// </summary>
    [XmlIgnore]
    public DateTime ModifiedTime
    {
        // DateTime.Parse throws a FormatException on an empty string and an ArgumentNullException
        // on null. The existing summary says folders return an empty modified_time, so an empty
        // or missing value returns default(DateTime) instead of being parsed. Parsing also follows
        // the current culture, so the same text can give different results on machines with other
        // settings.
        get => string.IsNullOrEmpty(ModifiedTimeStr) ? default : DateTime.Parse(ModifiedTimeStr);
    }

    /// <summary>
    /// ファイルの容量を取得します。
    /// </summary>
    [XmlElement("file_size")]
    public long FileSize { get; set; }

    /// <summary>
    /// XmlSerializer leaves this null if the element is absent from the reply. Callers should not
    /// assume every object, such as a folder, carries an extension.
    /// </summary>
    [XmlElement("extension")]
    public string Extension { get; set; }

    /// <summary>
    /// サムネイル画像のURLを取得します。サムネイルのサイズは100x100ピクセルです。
    /// フォルダを表す場合やサムネイル画像が存在しない場合、空の文字列を返します。サムネイル画像が破損している場合でも空の文字列を返します。
    /// 画像サイズが 100x100 ピクセルに満たない場合、サムネイル画像に黒い余白が付与されます。
    /// </summary>
    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; }

    /// <summary>
    /// XmlSerializer leaves this null if the element is absent. An empty element gives an empty
    /// string instead.
    /// </summary>
    [XmlElement("preview_url")]
    public string PreviewUrl { get; set; }

    /// <summary>
    /// XmlSerializer maps this element to an int, so an empty or non-numeric share_status element
    /// makes deserializing the whole record fail. The other int elements behave the same way.
    /// </summary>
    [XmlElement("share_status")]
    public int ShareStatus { get; set; }

    [XmlElement("attachment")]
    public int Attachment { get; set; }

    /// <summary>
    /// XmlIgnore keeps this derived value out of the XML, so only the attachment number round-trips
    /// through serialization.
    /// </summary>
    [XmlIgnore]
    public bool IsAttachment
    {
        // The int is turned into text before the ToBool call, so the values passed as 1 and 0 are
        // matched against the decimal text of Attachment. The other flag properties below use the
        // same pattern.
        get => Attachment.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// ファイルの場合は常に "0"、フォルダの場合は以下の条件でステータスコードを返します。
    /// ステータス    消去保護有効        消去保護解除中（消去保護禁止中）
    /// 値            0                   1
    /// </summary>
    [XmlElement("exclusion")]
    public int Exclusion { get; set; }

    /// <summary>
    /// ファイルの場合は常に false、フォルダの場合は以下の条件でステータスコードを返します。
    /// ステータス    消去保護有効        消去保護解除中（消去保護禁止中）
    /// 論理値        false               true
    /// </summary>
    [XmlIgnore]
    public bool IsExclusion
    {
        get => Exclusion.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// This is the numeric source for IsViewOnly. The mapping is the same as the other flags: the
    /// text "1" is matched as true and "0" as false.
    /// </summary>
    [XmlElement("view_only")]
    public int ViewOnly { get; set; }

    [XmlIgnore]
    public bool IsViewOnly
    {
        get => ViewOnly.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// This is the numeric source for IsEnableAutoDelete. It is separate from auto_delete_state and
    /// auto_delete_propriety, which also describe auto-delete.
    /// </summary>
    [XmlElement("auto_delete")]
    public int AutoDelete { get; set; }

    [XmlIgnore]
    public bool IsEnableAutoDelete
    {
        get => AutoDelete.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// ファイルの場合は「1」、フォルダの場合は「2」を返します。
    /// </summary>
    [XmlElement("file_placement_limit")]
    public int FilePlacementLimit { get; set; }

    /// <summary>
    /// ファイルの場合は「true」、フォルダの場合は「false」を返します。
    /// </summary>
    [XmlIgnore]
    public bool CanDownload
    {
        // FilePlacementLimit is documented as 1 for a file and 2 for a folder, yet only 1 and 0
        // are passed here. Check what ToBool does with 2 before relying on CanDownload for
        // folders.
        get => FilePlacementLimit.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// ファイルの場合は「1」、フォルダの場合は「0」を返します。
    /// </summary>
    [XmlElement("office_support_file")]
    public int OfficeSupportFile { get; set; }

    /// <summary>
    /// ファイルの場合は「true」、フォルダの場合は「false」を返します。
    /// </summary>
    [XmlIgnore]
    public bool IsOfficeSupportFile
    {
        get => OfficeSupportFile.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// ファイルのプレビューを行うことができる場合は「1」、そうでない場合は「0」を返します。
    /// </summary>
    [XmlElement("preview_support_file")]
    public int PreviewSupportFile { get; set; }

    /// <summary>
    /// ファイルのプレビューを行うことができる場合は「true」、そうでない場合は「false」を返します。
    /// </summary>
    [XmlIgnore]
    public bool IsPreviewSupportFile
    {
        get => PreviewSupportFile.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// ファイルの自動削除日時が設定されている場合（<see cref="AutoDeleteState"/> の値が「setting」の場合）は「1」、そうでない場合は「0」を返します。
    /// </summary>
    [XmlElement("auto_delete_propriety")]
    public int AutoDeletePropriety { get; set; }

    /// <summary>
    /// ファイルの自動削除日時が設定されている場合（<see cref="AutoDeleteState"/> の値が「setting」の場合）は「true」、そうでない場合は「false」を返します。
    /// </summary>
    [XmlIgnore]
    public bool IsAutoDeletePropriety
    {
        get => AutoDeletePropriety.ToString().ToBool(1, 0);
    }

    /// <summary>
    /// ファイルの自動削除日時が設定されている場合（<see cref="AutoDeleteState"/> の値が「setting」の場合）はファイルの自動削除日時を返します。
    /// その他の状態では常に空の文字列を返します。
    /// </summary>
    [XmlElement("auto_delete_date")]
    public string AutoDeleteDate { get; set; }

    /// <summary>
    /// ファイルの自動削除状態を表す文字列を取得します。
    /// ファイルの自動削除状態に設定する定数と一致する文字列の他に、ファイルの自動削除が設定されている場合は「setting」、ファイルの自動削除が無効な場合は「disable」、
    /// ファイルの自動削除が「登録日起算」または「最終更新日起算」に設定されている場合は「unsetting」の文字列を返します。
    /// </summary>
    [XmlElement("auto_delete_state")]
    public string AutoDeleteState { get; set; }

    /// <summary>
    /// 同期フォルダの設定状態を表す数値を取得します。
    /// </summary>
    [XmlElement("sync_configuration")]
    public int SyncConfiguration { get; set; }

    /// <summary>
    /// フォルダの場合、同期フォルダの設定を作成したユーザーである場合に true、そうでない場合に false を返します。
    /// ファイルの場合は常に false を返します。
    /// </summary>
    [XmlIgnore]
    public bool IsSyncFolderCreator
    {
        // The arguments are (0, 1) here, the reverse of the (1, 0) order every other flag uses.
        // Keep this order unless the meaning of sync_configuration is confirmed to be the reverse.
        get => SyncConfiguration.ToString().ToBool(0, 1);
    }
}
