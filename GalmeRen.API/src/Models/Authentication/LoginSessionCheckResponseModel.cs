/*
 * Carries only the HTTP response headers of a session check and exposes the session header's first
 * value; ResponseHeaders must be set before SessionId is read.
 */
using GalmeRen.API.Const;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.Authentication
{
    public class LoginSessionCheckResponseModel: IHttpResponseHeaders
    {
        [XmlIgnore]
        public string SessionId
        {
            get
            {
                return ResponseHeaders.GetValues(ApiConstFactory.Const.HEADER_X_FBS_SESSION_ID).FirstOrDefault();
            }
        }

        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; }
    }
}
