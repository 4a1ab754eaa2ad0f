using System.Net.Http.Headers;
using System.Xml.Serialization;
namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// コピーのレスポンスモデル。
/// </summary>
[Serializable]
[XmlRoot("response")]
public record CopyObjectResponseModel : IHttpResponseHeaders
{
    #region 強制XMLプロパティ (IHttpResponseHeaders)

    /// <summary>
    /// レスポンスのHTTPヘッダー。
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; } = null!;

    #endregion
    #region XMLプロパティ

    /// <summary>
    /// フォルダ/ファイル情報。
    /// </summary>
    [XmlElement("files")]
    public Files? FilesList { get; set; } = null!;

    #endregion
}
