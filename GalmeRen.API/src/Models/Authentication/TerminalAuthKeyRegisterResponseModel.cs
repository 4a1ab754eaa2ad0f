/*
 * Holds the reply to a terminal key registration, read from a root element named response, with
 * its HTTP headers assigned separately by the caller.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Authentication
{
    [Serializable()]
    [XmlRoot("response", Namespace = null, IsNullable = false)]
    public class TerminalAuthKeyRegisterResponseModel: IHttpResponseHeaders
    {
        /// <summary>
        /// 端末認証ID
        /// </summary>
        [XmlElement("terminal_auth_id")]
        public string? TerminalAuthId { get; set; }

        /// <summary>
        /// 端末名
        /// </summary>
        [XmlElement("terminal_name")]
        public string? TerminalName { get; set; }

        /// <summary>
        /// This property is nullable, so it stays null until the caller sets it after
        /// deserialization.
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders? ResponseHeaders { get; set; }
    }
}
