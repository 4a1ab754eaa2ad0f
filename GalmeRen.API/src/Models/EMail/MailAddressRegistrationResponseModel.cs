/*
 * Maps an XML response element holding nickname and email, with the HTTP response headers kept out
 * of serialization.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.EMail;

[Serializable]
[XmlRoot("response")]
public class MailAddressRegistrationResponseModel : IHttpResponseHeaders
{
    [XmlElement("nickname")]
    public string? NickName { get; set; }

    [XmlElement("email")]
    public string? MailAddress { get; set; }

    [XmlIgnore]
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
