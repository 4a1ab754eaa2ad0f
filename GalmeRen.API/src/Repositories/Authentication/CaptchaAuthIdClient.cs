/*
 * Fetches an authentication image ID with a GET to a fixed path. It sends no body, no header
 * injection model and no extra arguments, and returns the model from SendAsync or null.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models.Authentication;
using System.Net.Http;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// 認証画像IDを取得するクライアント
/// </summary>
/// <seealso cref="GalmeRen.API.Repositories.ApiClientBase" />
public class CaptchaAuthIdClient : ApiClientBase
{
    /// <inheritdoc />
    protected internal override string _UrlPath => "/service/fbs/image_auth/image_id";

    public CaptchaAuthIdClient(InternetProtocolType internetProtocol) : base(internetProtocol)
    {
    }

    /// <summary>
    /// 認証IDを取得するリクエストを行う
    /// </summary>
    /// <returns>Task.</returns>
    public async Task<CaptchaAuthIdResponseModel?> GetAsync()
    {
        using var handler = new HttpClient();
        // Unlike the session-bound clients, no CommonInjectionModel is passed here.
        return await SendAsync<CaptchaAuthIdResponseModel?>(HttpMethod.Get, null, null, null, null);
    }
}
