/*
 * Carries only the headers of a file download response; no XML body fields are mapped.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// ファイルダウンロードレスポンスモデルクラス
/// </summary>
[Serializable]
[XmlRoot("response")]
public record DownloadFileResponseModel
    : IHttpResponseHeaders
{
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
