/*
 * Describes the XML body of the file-detail response for XmlSerializer. Each element is bound into
 * a raw string or number, and read-only properties marked XmlIgnore turn those codes into
 * ServerUploadedObjectType and ServerUploadedRootFolderType values or booleans (through ToBool)
 * only when they are read. Nested types cover the repeated children: tags, file generations, and
 * EXIF values given as several "value" children. Nothing here is checked while deserializing, so a
 * bad code shows up only when its derived property is read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using GalmeRen.API.Const;
using GalmeRen.API.Utils;

namespace GalmeRen.API.Models.FileSystemObject;
#pragma warning disable CS1591

/// <summary>
/// オブジェクト詳細情報を返すAPIのレスポンス
/// </summary>
[Serializable]
[XmlRoot("file")]
public class FileDetailResponseInnerModel
{
    /// <summary>
    /// Identifier fields are left as the server's strings and are never parsed.
    /// </summary>
    [XmlElement("file_id")]
    public string FileId { get; set; }

    [XmlElement("file_path")]
    public string FilePath { get; set; }

    [XmlElement("file_id_path")]
    public string FileIdPath { get; set; }

    /// <summary>
    /// オブジェクトタイプ
    /// </summary>
    [XmlElement("file_type")]
    public string FileType { get; set; }

    /// <summary>
    /// オブジェクトタイプ
    /// </summary>
    [XmlIgnore]
    public ServerUploadedObjectType ServerUploadedObjectType
    {
        // Works this out on every read, so changing FileType changes the result straight away.
        get
        {
            // Codes are single characters. For example, "a" gives HighSpeedTransferReceiveFolder,
            // and "b" to "d" fall back to MyFolder. A null, empty or unknown value, including "0",
            // reaches the discard and gives RootOrNone, because a switch on string constants does
            // not throw on null. Code "6" throws NotSupportedException from the getter, so any
            // caller that reads this property for such a response must expect that exception.
            return FileType switch
            {
                "1" => ServerUploadedObjectType.MyFolder,
                "2" => ServerUploadedObjectType.GroupFolder,
                "3" => ServerUploadedObjectType.SecurityFolder,
                "4" => ServerUploadedObjectType.SmartphoneFolder,
                "5" => ServerUploadedObjectType.MailUploadFolder,
                "6" => throw new NotSupportedException("フォルダタイプ「6」は未定義"),
                "7" => ServerUploadedObjectType.SecretFolder,
                "8" => ServerUploadedObjectType.DeviceFolder,
                "9" => ServerUploadedObjectType.NormalFolderOrFile,
                "a" => ServerUploadedObjectType.HighSpeedTransferReceiveFolder,
                // REF: これ以上はドキュメントに記載なし
                "b" => ServerUploadedObjectType.MyFolder,
                "c" => ServerUploadedObjectType.MyFolder,
                "d" => ServerUploadedObjectType.MyFolder,
                _ => ServerUploadedObjectType.RootOrNone,
            };
        }
    }

    /// <summary>
    /// 親フォルダタイプ
    /// </summary>
    [XmlElement("parent_file_type")]
    public string ParentFileType { get; set; }

    /// <summary>
    /// 親オブジェクトのオブジェクトタイプ
    /// </summary>
    [XmlIgnore]
    public ServerUploadedObjectType ServerUploadedParentObjectType
    {
        get
        {
            // Uses the same table as ServerUploadedObjectType, with "6" throwing here as well. The
            // explicit "0" arm gives the same RootOrNone result as the discard, so removing it
            // would not change any result.
            return ParentFileType switch
            {
                "0" => ServerUploadedObjectType.RootOrNone,
                "1" => ServerUploadedObjectType.MyFolder,
                "2" => ServerUploadedObjectType.GroupFolder,
                "3" => ServerUploadedObjectType.SecurityFolder,
                "4" => ServerUploadedObjectType.SmartphoneFolder,
                "5" => ServerUploadedObjectType.MailUploadFolder,
                "6" => throw new NotSupportedException("フォルダタイプ「6」は未定義"),
                "7" => ServerUploadedObjectType.SecretFolder,
                "8" => ServerUploadedObjectType.DeviceFolder,
                "9" => ServerUploadedObjectType.NormalFolderOrFile,
                "a" => ServerUploadedObjectType.HighSpeedTransferReceiveFolder,
                // REF: これ以上はドキュメントに記載なし
                "b" => ServerUploadedObjectType.MyFolder,
                "c" => ServerUploadedObjectType.MyFolder,
                "d" => ServerUploadedObjectType.MyFolder,
                _ => ServerUploadedObjectType.RootOrNone,
            };
        }
    }

    /// <summary>
    /// 親ルートフォルダのタイプ
    /// </summary>
    [XmlElement("storage_sub_folder")]
    public string StorageSubFolder { get; set; }

    /// <summary>
    /// 親ルートフォルダのタイプ
    /// </summary>
    [XmlIgnore]
    public ServerUploadedRootFolderType StorageSubFoldertype
    {
        get
        {
            // The codes are read per field. Here "4" means DeviceFolder, while for FileType "4"
            // means SmartphoneFolder and "8" means DeviceFolder, so the mappings cannot be shared
            // between fields. Any value except "4" or "9" gives None.
            return StorageSubFolder switch
            {
                "4" => ServerUploadedRootFolderType.DeviceFolder,
                "9" => ServerUploadedRootFolderType.OtherFolder,
                _ => ServerUploadedRootFolderType.None,
            };
        }
    }

    /// <summary>
    /// 親ルートフォルダのタイプ
    /// </summary>
    [XmlElement("storage_folder")]
    public string StorageFolder { get; set; }

    /// <summary>
    /// 親ルートフォルダのタイプ
    ///
    /// - 「サブスクライバー間でフォルダ同期共有に設定したフォルダ」は シンクフォルダ の子にあるので別途処理しなければならない
    /// </summary>
    [XmlIgnore]
    public ServerUploadedRootFolderType StorageFolderType
    {
        get
        {
            // Only "1", "2", "3" and "5" are recognized. Any other value, "4" included, gives
            // None.
            return StorageFolder switch
            {
                "1" => ServerUploadedRootFolderType.MyFolder,
                "2" => ServerUploadedRootFolderType.GroupFolder,
                "3" => ServerUploadedRootFolderType.SecurityFolder,
                "5" => ServerUploadedRootFolderType.SyncFolderBetweenSubscribers,
                _ => ServerUploadedRootFolderType.None,
            };
        }
    }

    /// <summary>
    /// Unlike the other flags here, which give only trueValue: 1, IsFolder also passes 2 as its
    /// falseValue.
    /// </summary>
    [XmlElement("folder_flg")]
    public string FolderFlg { get; set; }

    /// <summary>
    /// フォルダフラグ
    /// </summary>
    [XmlIgnore]
    public bool IsFolder => FolderFlg.ToBool(trueValue: 1, falseValue: 2);

    [XmlElement("file_name")]
    public string FileName { get; set; }

    /// <summary>
    /// Both timestamps stay as unparsed strings. Any conversion to DateTime is up to the caller.
    /// </summary>
    [XmlElement("save_time")]
    public string SaveTime { get; set; }

    [XmlElement("modified_time")]
    public string ModifiedTime { get; set; }

    /// <summary>
    /// Bound as a number rather than a string, so the element's text has to parse as a long when
    /// deserializing. This differs from GenerationInnerModel.FileSize, which is kept as a string.
    /// </summary>
    [XmlElement("file_size")]
    public long FileSize { get; set; }

    [XmlElement("extension")]
    public string Extension { get; set; }

    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; }

    [XmlElement("preview_url")]
    public string PreviewUrl { get; set; }

    /// <summary>
    /// Each raw flag from here to AutoDeleteState is read through ToBool with trueValue: 1 and no
    /// falseValue.
    /// </summary>
    [XmlElement("share_status")]
    public string ShareStatus { get; set; }

    /// <summary>
    /// 共有状態
    /// </summary>
    [XmlIgnore]
    public bool IsShared => ShareStatus.ToBool(trueValue: 1);

    [XmlElement("attachment")]
    public string Attachment { get; set; }

    /// <summary>
    /// 添付ファイルフラグ
    /// </summary>
    [XmlIgnore]
    public bool IsAttachment => Attachment.ToBool(trueValue: 1);

    [XmlElement("exclusion")]
    public string Exclusion { get; set; }

    /// <summary>
    /// 排他制御フラグ
    /// </summary>
    [XmlIgnore]
    public bool IsExclusion => Exclusion.ToBool(trueValue: 1);

    [XmlElement("view_only")]
    public string ViewOnly { get; set; }

    /// <summary>
    /// ビュー用アプリケーション制限
    /// </summary>
    [XmlIgnore]
    public bool IsViewOnly => ViewOnly.ToBool(trueValue: 1);

    [XmlElement("auto_delete")]
    public string AutoDelete { get; set; }

    /// <summary>
    /// 自動削除機能を有効にしているかどうか
    /// </summary>
    [XmlIgnore]
    public bool IsEnableAutoDelete => AutoDelete.ToBool(trueValue: 1);

    [XmlElement("office_support_file")]
    public string OfficeSupportFile { get; set; }

    /// <summary>
    /// Officeタイプインポート対応ファイル
    /// </summary>
    [XmlIgnore]
    public bool IsOfficeSupportFile => OfficeSupportFile.ToBool(trueValue: 1);

    [XmlElement("preview_support_file")]
    public string PreviewSupportFile { get; set; }

    /// <summary>
    /// Officeファイル以外かどうか
    /// </summary>
    [XmlIgnore]
    public bool IsPreviewSupportFile => PreviewSupportFile.ToBool(trueValue: 1);

    [XmlElement("auto_delete_propriety")]
    public string AutoDeletePropriety { get; set; }

    /// <summary>
    /// コンテンツ削除実行可否
    /// </summary>
    [XmlIgnore]
    public bool IsAutoDeletePropriety => AutoDeletePropriety.ToBool(trueValue: 1);

    /// <summary>
    /// Kept as a string, with no derived date property.
    /// </summary>
    [XmlElement("auto_delete_date")]
    public string AutoDeleteDate { get; set; }

    [XmlElement("auto_delete_state")]
    public string AutoDeleteState { get; set; }

    /// <summary>
    /// コンテンツ削除状態
    /// </summary>
    [XmlIgnore]
    public bool IsAutoDeleting => AutoDeleteState.ToBool(trueValue: 1);

    /// <summary>
    /// Its derived flag is inverted compared with the others: "0" maps to true and "1" to false.
    /// </summary>
    [XmlElement("sync_configuration")]
    public string SyncConfiguration { get; set; }

    /// <summary>
    /// オンライン編集
    /// </summary>
    [XmlIgnore]
    public bool IsSyncConfiguration => SyncConfiguration.ToBool(trueValue: 0, falseValue: 1);

    /// <summary>
    /// PDFビューワーで利用
    /// </summary>
    [XmlArray("tags")]
    [XmlArrayItem("tag", Type = typeof(SecurityTagModel))]
    public List<SecurityTagModel> Tags { get; set; }

    /// <summary>
    /// Each "generation" child inside the "generations" wrapper becomes one GenerationInnerModel.
    /// </summary>
    [XmlArray("generations")]
    [XmlArrayItem("generation")]
    public List<GenerationInnerModel> Generations { get; set; }
}

/// <summary>
/// Root element "tags" with items named "tag" directly under it.
/// </summary>
[Serializable]
[XmlRoot("tags")]
public class TagsListModel
{
    /// <summary>
    /// XmlElement on a list flattens it, so the "tag" items sit directly under the root with no
    /// wrapper. This is unlike FileDetailResponseInnerModel.Tags, which uses an XmlArray wrapper
    /// and SecurityTagModel items.
    /// </summary>
    [XmlElement("tag")]
    public List<TagsInnerModel> Tags { get; set; }
}

[Serializable]
[XmlRoot("tag")]
public class TagsInnerModel
{
    [XmlElement("tag_name")]
    public string TagName { get; set; }
}

[Serializable]
[XmlRoot("generation")]
public class GenerationInnerModel
{
    /// <summary>
    /// Holds one saved generation of the file, with all values kept as strings and parsed on
    /// demand.
    /// </summary>
    [XmlElement("target_date")]
    public string TargetDate { get; set; }

    [XmlElement("generation_number")]
    public string GenerationNumberStr{ get; set; }
    /// <summary>
    /// This is get-only, so XmlSerializer does not bind it. TryParse gives null for a null, empty
    /// or non-numeric string: "3" gives 3, while "" gives null.
    /// </summary>
    public int? GenerationNumber => int.TryParse(GenerationNumberStr, out var v) ? v : null;

    [XmlElement("file_size")]
    public string FileSizeStr { get; set; }
    /// <summary>
    /// This is parsed as an int, so any size above 2147483647 fails TryParse and reads as null
    /// instead of throwing.
    /// </summary>
    public int? FileSize => int.TryParse(FileSizeStr, out var v) ? v : null;
}

/// <summary>
/// リサイズした際のEXIF情報 (保存されていないが為にnull)
/// </summary>
[Serializable]
[XmlRoot("exif")]
public class ExifModel
{
    /// <summary>
    /// The integer fields are nullable, so a missing element leaves them null.
    /// </summary>
    [XmlElement("ImageWidth")] public int? ImageWidth { get; set; }

    /// <summary>
    /// The EXIF tag ImageLength is bound to the property ImageHeight.
    /// </summary>
    [XmlElement("ImageLength")] public int? ImageHeight { get; set; }

    [XmlElement("Compression")] public int? Compression { get; set; }

    [XmlElement("Orientation")] public int? Orientation { get; set; }

    [XmlElement("XResolution")] public string XResolution { get; set; }

    [XmlElement("YResolution")] public int? YResolution { get; set; }

    [XmlElement("ResolutionUnit")] public string ResolutionUnit { get; set; }

    /// <summary>
    /// The offsets come as repeated children. For example,
    /// &lt;StripOffsets&gt;&lt;value&gt;8&lt;/value&gt;&lt;value&gt;16&lt;/value&gt;&lt;/StripOffsets&gt;
    /// fills Value with [8, 16].
    /// </summary>
    [XmlElement("StripOffsets")] 
    public InnerValueListModel<int> StripOffsets { get; set; }

    /// <summary>
    /// Not bound to XML; the ImageLength element is read into ImageHeight.
    /// </summary>
    [XmlIgnore] public string value { get; set; }

    [XmlElement("RowsPerStrip")] public int? RowsPerStrip { get; set; }

    [XmlElement("StripByteCounts")] 
    public InnerValueListModel<int> StripByteCounts { get; set; }

    [XmlElement("JPEGInterchangeFormat")] public int? JPEGInterchangeFormat { get; set; }

    [XmlElement("JPEGInterchangeFormatLength")]
    public int? JPEGInterchangeFormatLength { get; set; }

    // Wrote event (2011.12.27 12:30:16などと記載されるはず)
    [XmlElement("DateTime")]
    public string ModifiedDateTime { get; set; }

    /// <summary>
    /// The EXIF tag ImageDescription is bound to the property ImageTitle.
    /// </summary>
    [XmlElement("ImageDescription")] public string ImageTitle { get; set; }

    [XmlElement("Make")] public string Make { get; set; }

    [XmlElement("Model")] public string Model { get; set; }

    [XmlElement("Software")] public string Software { get; set; }

    [XmlElement("Artist")] public string Artist { get; set; }

    [XmlElement("Copyright")] public string Copyright { get; set; }

    [XmlElement("ExifVersion")] public string ExifVersion { get; set; }

    [XmlElement("ComponentsConfiguration")]
    public string ComponentsConfiguration { get; set; }

    [XmlElement("CompressedBitsPerPixel")] public string CompressedBitsPerPixel { get; set; }

    [XmlElement("PixelXDimension")] public int? PixelXDimension { get; set; }

    [XmlElement("PixelYDimension")] public int? PixelYDimension { get; set; }

    [XmlElement("DateTimeOriginal")] public string DateTimeOriginal { get; set; }

    [XmlElement("DateTimeDigitized")] public string DateTimeDigitized { get; set; }

    [XmlElement("SubSecTime")] public string SubSecTime { get; set; }

    [XmlElement("SubSecTimeOriginal")] public string SubSecTimeOriginal { get; set; }

    [XmlElement("SubSecTimeDigitized")] public string SubSecTimeDigitized { get; set; }

    [XmlElement("GPSVersionID")] public string GPSVersionID { get; set; }

    [XmlElement("GPSLatitudeRef")] public string GPSLatitudeRef { get; set; }

    /// <summary>
    /// Each coordinate part is kept as its own raw string. Nothing here converts them to degrees or
    /// applies GPSLatitudeRef.
    /// </summary>
    [XmlElement("GPSLatitude")] 
    public InnerValueListModel<string> GPSLatitude { get; set; }

    [XmlElement("GPSLongitudeRef")] public string GPSLongitudeRef { get; set; }

    [XmlElement("GPSLongitude")] 
    public InnerValueListModel<string> GPSLongitude { get; set; }

    /// <summary>
    /// An integer reference, while GPSAltitude itself stays a string.
    /// </summary>
    [XmlElement("GPSAltitudeRef")] public int? GPSAltitudeRef { get; set; }

    [XmlElement("GPSAltitude")] public string GPSAltitude { get; set; }

    [XmlElement("GPSTimeStamp")] 
    public InnerValueListModel<string> GPSTimeStamp { get; set; }

    [XmlElement("GPSMapDatum")] public string GPSMapDatum { get; set; }
}

/// <summary>
/// A wrapper for an EXIF tag that holds a list. Value is a public field, which XmlSerializer binds
/// just as it binds properties, and T must be a type it can read from element text, such as int or
/// string.
/// </summary>
public class InnerValueListModel<T>
{
    /// <summary>
    /// Each "value" child of the tag's element is one entry.
    /// </summary>
    [XmlElement("value")]
    public List<T> Value;
}
#pragma warning restore CS1591
