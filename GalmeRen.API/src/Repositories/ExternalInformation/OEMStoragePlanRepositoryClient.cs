/*
 * Fetches a per-enterprise OEM storage plan XML by GET, with the enterprise code placed in the URL
 * path. GetAsync stores the code on the instance first, and _UrlPath reads it each time it is
 * evaluated.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ExternalInformation;
using System.Net.Http;

namespace GalmeRen.API.Repositories.ExternalInformation;

/// <summary>
/// OEM マスタ情報取得 API クライアント
/// </summary>
public class OEMStoragePlanRepositoryClient : ApiClientBase
{
    /// <inheritdoc />
    protected internal override string _UrlPath => "/etc/oem/" + _OemEnterpriseCode + "/lv_protool/storage_plan_check.xml";

    internal string _OemEnterpriseCode { get; set; }

    public OEMStoragePlanRepositoryClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
    {
    }

    /// <summary>
    /// OEM マスタ情報取得
    /// </summary>
    /// <param name="injectionModel">ヘッダ情報注入モデル</param>
    /// <param name="enterpriseCode"></param>
    /// <returns>レスポンス本文</returns>
    public async Task<OEMStoragePlanResponseModel?> GetAsync(CommonInjectionModel injectionModel, string enterpriseCode)
    {
        // This must come before SendAsync; e.g. code "abc" yields
        // /etc/oem/abc/lv_protool/storage_plan_check.xml.
        _OemEnterpriseCode = enterpriseCode;
        using var handler = new HttpClient();
        // A null injection model returns null without sending, although the code has already been
        // stored.
        return injectionModel is not null
            ? await SendAsync<OEMStoragePlanResponseModel?>(HttpMethod.Get,
                null,
                injectionModel,
                null,
                null)
            : null;
    }
}
