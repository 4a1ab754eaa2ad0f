/*
 * Maps an XML "response" element to total file size, file count, folder count and a list of file
 * entries. The HTTP response headers are kept alongside but excluded from XML.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

[Serializable]
[XmlRoot("response")]
public record FetchAllObjectInfoResponseModel : IHttpResponseHeaders
{
    #region プロパティ

    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; } = default!;

    [XmlElement("total_files_size")]
    public long TotalFileSize { get; set; } = default!;

    [XmlElement("total_files_count")]
    public long TotalFileCount { get; set; } = default!;

    [XmlElement("total_folders_count")]
    public long TotalFolderCount { get; set; } = default!;

    /// <summary>
    /// Expects a "files" wrapper element with one "file" child per entry.
    /// </summary>
    [XmlArray("files", ElementName = "files")]
    [XmlArrayItem(ElementName = "file", Type = typeof(FetchAllObjectInfoInnerModel))]
    public List<FetchAllObjectInfoInnerModel> Objects { get; set; } = default!;

    #endregion
}
