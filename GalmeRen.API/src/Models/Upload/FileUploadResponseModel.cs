using System.Net.Http.Headers;
using System.Xml.Serialization;


namespace GalmeRen.API.Models.Upload;

/// <summary>
/// Uploadファイル時のレスポンスを定義する
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FileUploadResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// レスポンスヘッダー
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }

    /// <summary>
    /// ファイルID
    /// </summary>
    [XmlElement("file_id")]
    public string? FileId { get; set; }
}
