using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Preference;

/// <summary>
/// 標準アップロード先フォルダ　情報
/// </summary>
[Serializable]
[XmlRoot("response")]
public class DefaultUploadDestFolderResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// フォルダ ファイルID
    /// </summary>
    [XmlElement("file_id")]
    public string FolderId { get; set; } = default!;

    /// <inheritdoc/>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; } = default!;
}
