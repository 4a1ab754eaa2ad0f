/*
 * Checks the login session with a GET to /service/fbs/login. LogoutClient uses the same path with
 * DELETE, so the HTTP method alone selects the operation. Header information comes from the given
 * CommonInjectionModel.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using System.Net.Http;
using System.Text;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// ログインセッションチェック情報取得クライアント
/// </summary>
/// <seealso cref="GalmeRen.API.Repositories.ApiClientBase" />
public class LoginSessionCheckClient : ApiClientBase
{
    /// <inheritdoc />
    protected internal override string _UrlPath => "/service/fbs/login";

    public LoginSessionCheckClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
    {
    }

    /// <summary>
    /// ログインセッションチェックを行うリクエストを行う
    /// </summary>
    /// <param name="injectionModel">ヘッダ情報注入モデル</param>
    public async Task<LoginSessionCheckResponseModel?> GetAsync(CommonInjectionModel injectionModel)
    {
        using var handler = new HttpClient();
        // The body is empty and exists only to carry the URL-encoded content type with the UTF-8
        // charset.
        var content = new StringContent("", Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
        return await SendAsync<LoginSessionCheckResponseModel?>(HttpMethod.Get, content, injectionModel, null, null);
    }
}
