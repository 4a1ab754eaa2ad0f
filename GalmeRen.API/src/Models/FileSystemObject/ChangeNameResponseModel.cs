using System.Net.Http.Headers;
using System.Xml.Serialization;
namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// 名前変更のレスポンスモデル。
/// </summary>
[Serializable]
[XmlRoot("response")]
public record ChangeNameResponseModel : IHttpResponseHeaders
{
    #region 強制XMLプロパティ (IHttpResponseHeaders)

    /// <summary>
    /// レスポンスのHTTPヘッダー。
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; } = null!;

    #endregion
}
