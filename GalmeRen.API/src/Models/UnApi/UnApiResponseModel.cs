/*
 * Keeps a response as a raw string body together with its headers.
 */
using System.Net.Http.Headers;


namespace GalmeRen.API.Models.UnApi;

/// <summary>
/// It has no XML mapping attributes, so the body is held as plain text.
/// </summary>
public record UnApiResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// 受信したレスポンスボディ
    /// </summary>
    public string? Body { get; set; }

    /// <summary>
    /// 受信したレスポンスヘッダー
    /// </summary>
    public HttpResponseHeaders? ResponseHeaders { get; set; }
}
