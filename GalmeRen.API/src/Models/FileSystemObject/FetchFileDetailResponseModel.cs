using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// オブジェクト情報(詳細)取得レスポンスモデル
/// </summary>
[Serializable]
[XmlRoot("response")]
public class FetchFileDetailResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// オブジェクト情報
    /// </summary>
    [XmlElement("file")]
    public FileDetailResponseInnerModel ObjectInfo { get; set; }

    /// <inheritdoc/>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; }
}
