/*
 * Fetches a URL list XML by GET and overrides the base URL with UrlUtil.GetBaseUrl for the
 * client's protocol. A flag stored on the instance chooses between an OEM path and a standard
 * path. GetAsync sets the flag before sending because _UrlPath reads it on each evaluation.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ExternalInformation;
using GalmeRen.API.Utils;
using System.Net.Http;

namespace GalmeRen.API.Repositories.ExternalInformation;

/// <summary>
/// XPORT/FileXPORTURLリストを取得するクライアント
/// </summary>
public class WestLineActorUrlListRepositoryClient : ApiClientBase
{
    /// <summary>
    /// OEMサイトか
    /// </summary>
    internal bool _IsOem { get; set; }

    /// <inheritdoc />
    protected internal override string _UrlPath => _IsOem ? "/etc/oem/lv_protool/pc_url_list.xml" : "/etc/LV_PRO_tool/pc_url_list.xml";

    /// <inheritdoc />
    protected internal override string _BaseUrl => UrlUtil.GetBaseUrl(InternetProtocol);

    public WestLineActorUrlListRepositoryClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
    {
    }

    /// <summary>
    /// XPORT/FileXPORTURLリストを取得するリクエストを送信する
    /// </summary>
    /// <param name="injectionModel">ヘッダ情報注入モデル</param>
    /// <param name="isOem">OEMサイトか</param>
    /// <returns>XPORT/FileXPORTURLリストのレスポンスモデル</returns>
    public async Task<WestLineActorUrlListResponseModel?> GetAsync(CommonInjectionModel injectionModel, bool isOem)
    {
        // true selects /etc/oem/lv_protool/pc_url_list.xml; false selects
        // /etc/LV_PRO_tool/pc_url_list.xml.
        _IsOem = isOem;
        using var handler = new HttpClient();
        // A null injection model returns null without a request, though the flag is already set.
        return injectionModel is not null
            ? await SendAsync<WestLineActorUrlListResponseModel?>(HttpMethod.Get, null, injectionModel, null, null) : null;
    }
}
