/*
 * Ends the session by sending DELETE to the login path with the caller's CommonInjectionModel. It
 * returns an EmptyBodyResponseModel, which exposes only the response headers.
 */
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.Authentication;

using GalmeRen.API.Const;
using System.Text;

/// <summary>
/// ログアウトを行うクライアント
/// </summary>
/// <seealso cref="GalmeRen.API.Repositories.ApiClientBase" />
public class LogoutClient : ApiClientBase
{
    /// <inheritdoc />
    protected internal override string _UrlPath => "/service/fbs/login";

    public LogoutClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
    {
    }

    /// <summary>
    /// ログアウトAPIリクエストを行う
    /// </summary>
    /// <param name="injectionModel">ヘッダ情報注入モデル</param>
    public async Task<EmptyBodyResponseModel?> DeleteAsync(CommonInjectionModel injectionModel)
    {
        using var handler = new HttpClient();
        // This is the same empty URL-encoded UTF-8 body as the session check, so both requests to
        // this path carry the same content type.
        var content = new StringContent(string.Empty, Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
        return await SendAsync<EmptyBodyResponseModel?>(HttpMethod.Delete, content, injectionModel, null, null);
    }
}
