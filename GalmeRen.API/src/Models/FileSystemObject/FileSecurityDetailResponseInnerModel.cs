/*
 * Maps a `file` XML element from a security-detail response onto a record that extends the base
 * file detail model with account, tag and Exif data. The raw XML values stay as strings. Read-only
 * properties marked `XmlIgnore` turn those strings into enum or bool values each time they are
 * read, so the derived values are never written back to XML.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Utils;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject
{
    [Serializable]
    [XmlRoot("file")]
    public record FileSecurityDetailResponseInnerModel : FileDetailResponseBaseModel
    {
        /// <summary>
        /// アカウントID
        /// </summary>
        [XmlElement("account_id")]
        public string? AccountId { get; set; }

        /// <summary>
        /// ファイルのパス(ニックネーム付)
        /// </summary>
        [XmlElement("file_path_with_nickname")]
        public string? FilePathWithNickname { get; set; }

        /// <summary>
        /// Maps the inherited FileType code: "3", "8" and "9" each select their own type, and any
        /// other value, including null, falls back to RootOrNone.
        /// </summary>
        [XmlIgnore]
        public ServerUploadedObjectType ServerUploadedObjectType => FileType switch
        {
            "3" => ServerUploadedObjectType.SecurityFolder,
            "8" => ServerUploadedObjectType.DeviceFolder,
            "9" => ServerUploadedObjectType.NormalFolderOrFile,
            _ => ServerUploadedObjectType.RootOrNone,
        };

        /// <summary>
        /// 親ファイルのファイル種別
        /// </summary>
        [XmlElement("parent_file_type")]
        public string? ParentFileType { get; set; }

        /// <summary>
        /// The explicit "0" arm gives the same result as the default arm, so "0", null and unknown
        /// codes all yield RootOrNone; otherwise this matches the FileType mapping.
        /// </summary>
        [XmlIgnore]
        public ServerUploadedObjectType ServerUploadedParentObjectType => ParentFileType switch
        {
            "0" => ServerUploadedObjectType.RootOrNone,
            "3" => ServerUploadedObjectType.SecurityFolder,
            "8" => ServerUploadedObjectType.DeviceFolder,
            "9" => ServerUploadedObjectType.NormalFolderOrFile,
            _ => ServerUploadedObjectType.RootOrNone,
        };

        /// <summary>
        /// 排他種別
        /// </summary>
        [XmlElement("exclusion")]
        public int Exclusion { get; set; }

        /// <summary>
        /// Officeサポートファイルかどうか
        /// </summary>
        [XmlElement("office_support_file")]
        public string? OfficeSupportFile { get; set; }

        /// <summary>
        /// Worked out from the raw string on every read, so changing OfficeSupportFile changes this
        /// value at once.
        /// </summary>
        [XmlIgnore]
        public bool IsOfficeSupportFile => OfficeSupportFile.ToBool(1, 0);

        /// <summary>
        /// プレピューサポートファイルかどうか
        /// </summary>
        [XmlElement("preview_support_file")]
        public string? PreviewSupportFile { get; set; }

        [XmlIgnore]
        public bool IsPreviewSupportFile => PreviewSupportFile.ToBool(1, 0);

        /// <summary>
        /// 自動削除可否
        /// </summary>
        [XmlElement("auto_delete_propriety")]
        public string? AutoDeletePropriety { get; set; }

        [XmlIgnore]
        public bool IsAutoDeletePropriety => AutoDeletePropriety.ToBool(1, 0);

        /// <summary>
        /// ファイルに設定されているタグ一覧
        /// </summary>
        [XmlArray("tags")]
        [XmlArrayItem("tag", typeof(SecurityTagModel))]
        public List<SecurityTagModel>? Tags { get; set; }

        /// <summary>
        /// Exif情報
        /// </summary>
        [XmlElement("exif")]
        public SecurityExifModel? Exif { get; set; }
    }

    /// <summary>
    /// One instance is created for each `tag` item inside the file's `tags` array.
    /// </summary>
    [Serializable]
    [XmlRoot("tag")]
    public record SecurityTagModel
    {
        /// <summary>
        /// タグ名
        /// </summary>
        [XmlElement("tag_name")]
        public string? TagName { get; set; }
    }
}
