/*
 * Maps an XML restore-list response: the backup file count and size, the size as text, and a list
 * of backup files. Each BackupFile keeps the raw integer flags and time strings from the XML.
 * Read-only properties turn these into bool and DateTime values on every read, using Constants
 * values and TimeUtil.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;
using GalmeRen.API.Utils;

namespace GalmeRen.API.Models.FileSystemObject;

[Serializable]
[XmlRoot("response")]
public record FetchRestoreListResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// Not part of the XML; it is set separately with the response headers.
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    [XmlElement("backup_file_count")]
    public long BackupFileCount { get; set; }

    [XmlElement("backup_file_size")]
    public long BackupFileSize { get; set; }

    [XmlElement("backup_file_size_text")]
    public string? BackupFileSizeText { get; set; }

    [XmlArray("backup_files")]
    [XmlArrayItem("backup_file", typeof(BackupFile))]
    public List<BackupFile>? BackupFileList { get; set; }
}

[Serializable]
[XmlRoot("backup_file")]
public record BackupFile
{
    [XmlElement("file_id")]
    public string? FileId { get; set; }

    [XmlElement("file_path")]
    public string? FilePath { get; set; }

    [XmlElement("file_path_with_nickname")]
    public string? FilePathWithNickname { get; set; }

    [XmlElement("file_relative_path")]
    public string? FileRelativePath { get; set; }

    [XmlElement("file_name")]
    public string? FileName { get; set; }

    [XmlElement("file_size")]
    public long FileSize { get; set; }

    /// <summary>
    /// Raw flag from the XML; IsFolder is true only when it equals Constants.FolderFlg.IsFolder.
    /// </summary>
    [XmlElement("folder_flg")]
    public int FolderFlg { get; set; }

    /// <summary>
    /// RESTAPIで取れるFolderFlgからプロパティを生成
    /// </summary>
    public bool IsFolder => this.FolderFlg == (int)Constants.FolderFlg.IsFolder;

    /// <summary>
    /// Raw time string. Atime has no setter, so the serializer never writes it, and it is converted
    /// again on each read.
    /// </summary>
    [XmlElement("atime")]
    public string? AtimeStr { get; set; }

    /// <summary>
    /// RESTAPIで取れるatimeStrからプロパティを生成
    /// </summary>
    public DateTime Atime => TimeUtil.UnixTimeToDateTime(this.AtimeStr);

    [XmlElement("mtime")]
    public string? MtimeStr { get; set; }

    /// <summary>
    /// RESTAPIで取れるmtimeStrからプロパティを生成
    /// </summary>
    public DateTime Mtime => TimeUtil.UnixTimeToDateTime(this.MtimeStr);

    /// <summary>
    /// Same pattern as FolderFlg: any value other than Constants.HiddenFlg.IsHidden reads as not
    /// hidden.
    /// </summary>
    [XmlElement("hidden_flg")]
    public int HiddenFlg { get; set; }

    /// <summary>
    /// RESTAPIで取れるHiddenFlgからプロパティを生成
    /// </summary>
    public bool IsHidden => this.HiddenFlg == (int)Constants.HiddenFlg.IsHidden;
}
