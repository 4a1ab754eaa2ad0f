using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// ファイル詳細情報取得レスポンスのモデルです。
/// </summary>
[Serializable]
[XmlRoot("response")]
public record FetchSecurityFileDetailResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// ファイル詳細情報を取得または設定します。
    /// </summary>
    [XmlElement("file")]
    public FileSecurityDetailResponseInnerModel ObjectInfo { get; set; }

    /// <inheritdoc />
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }
}
