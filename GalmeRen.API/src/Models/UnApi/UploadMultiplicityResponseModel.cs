using System.Net.Http.Headers;
using System.Xml.Serialization;


namespace GalmeRen.API.Models.UnApi;

/// <summary>
/// サーバ側の並行アップロードのライセンス数を定義する
/// </summary>
[Serializable]
[XmlRoot("multiplicity_setting")]
public class UploadMultiplicityResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// ライセンス数
    /// </summary>
    [XmlElement("multiplicity")]
    public int Multiplicity { get; set; }

    /// <inheritdoc cref="IHttpResponseHeaders.ResponseHeaders" />
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
