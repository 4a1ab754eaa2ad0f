/*
 * Registers a terminal authentication key by POSTing the request model's body as URL-encoded UTF-8
 * text to /service/fbs/terminal. Header information comes from the CommonInjectionModel.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using System;
using System.Net.Http;
using System.Text;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// キーペア認証を行うクライアント
/// </summary>
/// <seealso cref="GalmeRen.API.Repositories.ApiClientBase" />
public class TerminalAuthKeyRegisterClient : ApiClientBase
{
    /// <inheritdoc />
    protected internal override string _UrlPath => "/service/fbs/terminal";

    public TerminalAuthKeyRegisterClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
    {
    }

    /// <summary>
    /// 端末認証キー登録リクエストを行う
    /// </summary>
    /// <param name="model">リクエストに必要な情報をまとめたモデル</param>
    /// <param name="injectionModel">ヘッダ情報注入モデル</param>
    /// <returns>Task.</returns>
    public async Task<TerminalAuthKeyRegisterResponseModel?> PostAsync(TerminalAuthKeyRegisterRequestModel? model, CommonInjectionModel injectionModel)
    {
        using var handler = new HttpClient();

        // A null model short-circuits: no request is sent and null is returned, which callers
        // cannot tell apart from a null result of SendAsync.
        if (model is not null)
        {
            // GetRequestBody supplies the body text, and its format has to match the URL-encoded
            // content type declared here.
            var content = new StringContent(model.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
            return await SendAsync<TerminalAuthKeyRegisterResponseModel?>(HttpMethod.Post, content, injectionModel, null, null);
        }
        else
        {
            return null;
        }
    }
}
