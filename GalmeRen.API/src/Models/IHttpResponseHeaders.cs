/*
 * Lets implementing models carry a settable set of HTTP response headers.
 */
using System.Net.Http.Headers;

namespace GalmeRen.API.Models;

public interface IHttpResponseHeaders
{
	HttpResponseHeaders ResponseHeaders { get; set; }
}
