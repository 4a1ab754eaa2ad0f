using System.Net.Http.Headers;

namespace GalmeRen.API.Models;

/// <summary>
/// ヘッダー以外空のHTTPレスポンスモデル
/// </summary>
public record EmptyBodyResponseModel : IHttpResponseHeaders
{
    /// <summary>
    /// レスポンスヘッダ
    /// </summary>
    public HttpResponseHeaders ResponseHeaders { get; set; }
}
