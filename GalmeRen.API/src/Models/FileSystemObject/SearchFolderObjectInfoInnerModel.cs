/*
 * Maps a folder XML element onto a record whose settable properties mirror its child elements one
 * to one. The serializer fills only those raw string and int properties. The XmlIgnore members are
 * read-only views that are recomputed from the raw values on every access, so they always reflect
 * what was deserialized. The int flags are converted through the ToBool string extension.
 */
using System.Xml.Serialization;
using GalmeRen.API.Utils;

namespace GalmeRen.API.Models.FileSystemObject;

[Serializable]
[XmlRoot("folder")]
public record SearchFolderObjectInfoInnerModel
{
    [XmlElement("file_id")]
    public string FileId { get; set; } = null!;

    [XmlElement("file_path")]
    public string FilePath { get; set; } = null!;

    [XmlElement("file_id_path")]
    public string FileIdPath { get; set; } = null!;

    [XmlElement("file_type")]
    public string FileType { get; set; } = null!;

    [XmlElement("parent_file_type")]
    public string ParentFileType { get; set; } = null!;

    [XmlElement("storage_sub_folder")]
    public int StorageSubFolder { get; set; }

    [XmlElement("storage_folder")]
    public int StorageFolder { get; set; }

    [XmlElement("folder_name")]
    public string FolderName { get; set; } = null!;

    [XmlElement("save_time")]
    public string SaveTimeStr { get; set; } = null!;

    /// <summary>
    /// Parsed on every read using the current culture. It throws if save_time was missing, which
    /// leaves the string null, or if the text is not a recognizable date.
    /// </summary>
    [XmlIgnore]
    public DateTime SaveTime => DateTime.Parse(SaveTimeStr);

    [XmlElement("thumb_url")]
    public string ThumbUrl { get; set; } = null!;

    [XmlElement("share_status")]
    public int ShareStatus { get; set; }

    [XmlElement("view_only")]
    public int ViewOnly { get; set; }

    /// <summary>
    /// Each flag getter turns its int into decimal text, for example 1 becomes "1", and passes that
    /// text to ToBool with 1 as the argument.
    /// </summary>
    [XmlIgnore]
    public bool IsViewOnly => ViewOnly.ToString().ToBool(1);

    [XmlElement("auto_delete")]
    public int AutoDelete { get; set; }

    [XmlIgnore]
    public bool IsEnableAutoDelete => AutoDelete.ToString().ToBool(1);

    [XmlElement("file_placement_limit")]
    public int FilePlacementLimit { get; set; }

    [XmlIgnore]
    public bool CanDownload => FilePlacementLimit.ToString().ToBool(1);

    [XmlElement("auto_delete_propriety")]
    public int AutoDeletePropriety { get; set; }

    [XmlIgnore]
    public bool IsAutoDeletePropriety => AutoDeletePropriety.ToString().ToBool(1);

    [XmlElement("auto_delete_date")]
    public string AutoDeleteDate { get; set; } = null!;

    [XmlElement("auto_delete_state")]
    public string AutoDeleteState { get; set; } = null!;

    // Sync_configuration = 0はシンクフォルダ作成者、１はシンクフォルダ招待された人になる
    [XmlElement("sync_configuration")]
    public int SyncConfiguration { get; set; }

    /// <summary>
    /// Unlike the other flags, this getter passes both 0 and 1 to ToBool.
    /// </summary>
    [XmlIgnore]
    public bool IsSyncFolderCreator => SyncConfiguration.ToString().ToBool(0, 1);
}
