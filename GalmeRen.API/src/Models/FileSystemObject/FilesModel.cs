/*
 * Maps a "count" attribute and repeated "file" elements onto records, each pairing a source file
 * id and name with a target id and name.
 */
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

public record Files
{
    [XmlAttribute("count")]
    public string? Count { get; set; }

    /// <summary>
    /// XmlElement on a list means the file elements sit directly under the parent, with no wrapper
    /// element.
    /// </summary>
    [XmlElement("file")]
    public List<FilesInfo>? FilesInfo { get; set; }
}

public record FilesInfo
{
    [XmlElement("from_file_id")]
    public string? FromFileId { get; set; }

    [XmlElement("from_file_name")]
    public string? FromFileName { get; set; }

    [XmlElement("to_file_id")]
    public string? ToFileId { get; set; }

    [XmlElement("to_file_name")]
    public string? ToFileName { get; set; }

    [XmlElement("folder_flg")]
    public int FolderFlg { get; set; }
}
