/*
 * Fetches usage data with a GET to a fixed path, passing no query, headers or token, and returns
 * the parsed response.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Indicator;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.Indicator
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class UsageClient : ApiClientBase
    {
        public UsageClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        /// <summary>
        /// The path is fixed, so repeated calls on one instance need no state set beforehand.
        /// </summary>
        protected internal override string _UrlPath { get; } = "/service/fbs/usage";

        public async Task<UsageResponseModel> GetAsync(CommonInjectionModel injectionModel)
        {
            var responseModel = await SendAsync<UsageResponseModel>(HttpMethod.Get, null, injectionModel);
            return responseModel;
        }
    }
}
