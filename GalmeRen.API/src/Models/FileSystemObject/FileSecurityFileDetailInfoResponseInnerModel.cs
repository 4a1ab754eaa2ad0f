/*
 * Extends the file detail record with the extra fields of the file-security detail response: a
 * path with nicknames, the object and parent types, the sub-folder level under the root, an
 * exclusion number, Office and preview support flags, auto-delete permission and Exif data. The
 * type fields arrive as numeric strings and are turned into enums on every read by switch
 * expressions. The support and permission flags become Booleans through ToBool. All these derived
 * properties are marked XmlIgnore, so only the raw values are serialized.
 */
using GalmeRen.API.Utils;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject
{
    /// <summary>
    /// XmlRoot lets XmlSerializer read this record straight from a document whose root element is
    /// file, with the base record's elements read inside that same element. In the type switches,
    /// any code other than 3, 8 or 9, including a missing one, maps to RootOrNone, so the parent's
    /// explicit 0 case gives the same result as the default. StorageSubFolder likewise maps
    /// anything but 4 or 9 to None. Exclusion is an int, so its element must hold an integer.
    /// </summary>
    [Serializable, XmlRoot("file")]
    public record FileSecurityFileDetailInfoResponseInnerModel : FileDetailInfoResponseBaseModel
    {
        /// <summary>
        /// ニックネーム付きのセキュリティフォルダからの相対パス
        /// </summary>
        [XmlElement("file_path_with_nickname")]
        public String? FilePathWithNickname { get; set; }

        /// <summary>
        /// ファイルのタイプ
        /// </summary>
        [XmlElement("file_type")]
        public String? FileType { get; set; }

        /// <summary>
        /// ファイルのタイプ
        /// </summary>
        [XmlIgnore]
        public GalmeRen.API.Const.ServerUploadedObjectType ServerUploadedObjectType => FileType switch
        {
            "3" => Const.ServerUploadedObjectType.SecurityFolder,
            "8" => Const.ServerUploadedObjectType.DeviceFolder,
            "9" => Const.ServerUploadedObjectType.NormalFolderOrFile,
            _ => Const.ServerUploadedObjectType.RootOrNone
        };

        /// <summary>
        /// 1つ上位の階層のオブジェクトのタイプ
        /// </summary>
        [XmlElement("parent_file_type")]
        public String? ParentFileType { get; set; }

        /// <summary>
        /// 1つ上位の階層のオブジェクトのタイプのenum
        /// </summary>
        [XmlIgnore]
        public GalmeRen.API.Const.ServerUploadedObjectType ServerUploadedParentObjectType => ParentFileType switch
        {
            "0" => Const.ServerUploadedObjectType.RootOrNone,
            "3" => Const.ServerUploadedObjectType.SecurityFolder,
            "8" => Const.ServerUploadedObjectType.DeviceFolder,
            "9" => Const.ServerUploadedObjectType.NormalFolderOrFile,
            _ => Const.ServerUploadedObjectType.RootOrNone
        };

        /// <summary>
        /// ルートフォルダ配下の階層
        /// </summary>
        [XmlElement("storage_sub_folder")]
        public String? StorageSubFolder { get; set; }

        /// <summary>
        /// ルートフォルダ配下の階層のenum
        /// </summary>
        [XmlIgnore]
        public GalmeRen.API.Const.ServerUploadedRootFolderType StorageSubFoldertype => StorageSubFolder switch
        {
            "4" => Const.ServerUploadedRootFolderType.DeviceFolder,
            "9" => Const.ServerUploadedRootFolderType.OtherFolder,
            _ => Const.ServerUploadedRootFolderType.None,
        };

        /// <summary>
        /// 除外ファイルフラグ
        /// </summary>
        [XmlElement("exclusion")]
        public int Exclusion { get; set; }

        /// <summary>
        ///  Office 対応フラグ
        /// </summary>
        [XmlElement("office_support_file")]
        public String? OfficeSupportFile { get; set; }

        /// <summary>
        /// Office対応フラグ
        /// </summary>
        [XmlIgnore]
        public Boolean IsOfficeSupportFile => OfficeSupportFile!.ToBool();

        /// <summary>
        /// プレビュー対応フラグ
        /// </summary>
        [XmlElement("preview_support_file")]
        public String? PreviewSupportFile { get; set; }

        /// <summary>
        /// プレビュー対応フラグ
        /// </summary>
        [XmlIgnore]
        public Boolean IsPreviewSupportFile => PreviewSupportFile!.ToBool();

        /// <summary>
        /// 自動削除権限
        /// </summary>
        [XmlElement("auto_delete_propriety")]
        public String? AutoDeletePropriety { get; set; }

        /// <summary>
        /// 自動削除権限
        /// </summary>
        [XmlIgnore]
        public Boolean IsAutoDeletePropriety => AutoDeletePropriety!.ToBool();

        /// <summary>
        /// Exif情報
        /// </summary>
        [XmlElement("exif")]
        public SecurityExifModel? Exif { get; set; }
    }
}
