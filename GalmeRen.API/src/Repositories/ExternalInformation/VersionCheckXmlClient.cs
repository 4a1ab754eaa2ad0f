/*
 * Fetches pc_version.xml from a tool folder by GET. GetAsync records the folder on the instance
 * before sending, and _UrlPath builds "/etc/{folder}/pc_version.xml" from it on each read.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ExternalInformation;
using System.Net.Http;

namespace GalmeRen.API.Repositories.ExternalInformation;

/// <summary>
/// VersionCheckXMLを取得するクライアント
/// </summary>
public class VersionCheckXmlClient : ApiClientBase
{
    /// <inheritdoc />
    protected internal override string _UrlPath => "/etc/" + _toolFolder + "/pc_version.xml";

    internal string _toolFolder { get; set; }

    public VersionCheckXmlClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
    {
    }

    /// <summary>
    /// VersionCheckXMLを取得するリクエストを送信する
    /// </summary>
    /// <param name="injectionModel">ヘッダ情報注入モデル</param>
    /// <param name="toolFolder">ツールフォルダ</param>
    /// <returns>VersionCheckXMLのレスポンスモデル</returns>
    public async Task<VersionCheckXmlResponseModel?> GetAsync(CommonInjectionModel injectionModel, string toolFolder)
    {
        // This is set before SendAsync so the path uses this call's folder, e.g. "tools" gives
        // /etc/tools/pc_version.xml.
        _toolFolder = toolFolder;
        using var handler = new HttpClient();
        // With a null injection model no request is made and null is returned.
        return injectionModel is not null
            ? await SendAsync<VersionCheckXmlResponseModel?>(HttpMethod.Get, null, injectionModel, null, null) : null;
    }
}
