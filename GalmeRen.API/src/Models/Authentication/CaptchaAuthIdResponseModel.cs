/*
 * Describes an XML body rooted at element response, holding an image id and a captcha URL, plus
 * HTTP headers kept out of serialization.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Authentication;

[Serializable]
[XmlRoot("response")]
public record CaptchaAuthIdResponseModel : IHttpResponseHeaders
{
    [XmlElement("image_id")]
    public string? ImageId { get; set; }

    [XmlElement("captcha")]
    public string? CaptchaUrl { get; set; }
    
    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
