using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Indicator;

/// <summary>
/// お知らせメッセージ
/// </summary>
[Serializable]
[XmlRoot("response")]
public record MessageResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// お知らせメッセージ リスト
    /// </summary>
    [XmlArray("messages")]
    [XmlArrayItem("message", typeof(MessageInnerModel))]
    public List<MessageInnerModel> Messages { get; set; } = default!;

    /// <inheritdoc/>
    [XmlIgnore]
    public HttpResponseHeaders ResponseHeaders { get; set; } = default!;
}
