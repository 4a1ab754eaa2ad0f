using System.Net.Http.Headers;
using System.Xml.Serialization;
namespace GalmeRen.API.Models.ImportantMatterDescription;

/// <summary>
/// 重要事項説明取得のレスポンスモデル。
/// </summary>
[Serializable]
[XmlRoot("response")]
public record ImportantMatterDescriptionResponseModel : IHttpResponseHeaders
{
    #region XMLプロパティ

    /// <summary>
    /// ニックネーム。
    /// </summary>
    [XmlElement("nickname")]
    public string? Nickname { get; set; } = null!;

    /// <summary>
    /// 利用開始日。
    /// UNIX時間。
    /// </summary>
    [XmlElement("registration")]
    public int Registration { get; set; } = 0!;

    #endregion
    #region XMLプロパティ (IHttpResponseHeaders)

    /// <summary>
    /// レスポンスのHTTPヘッダー。
    /// </summary>
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; } = null!;

    #endregion
}
