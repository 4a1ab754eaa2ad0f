/*
 * Fetches a file's info record with a GET to "/service/fbs/file/info/" plus the id, passing no
 * query, headers or cancellation token.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class FetchFileDetailInfoClient : ApiClientBase
    {
        /// <summary>
        /// Reads objectId on each access, so GetAsync assigns it before calling SendAsync.
        /// </summary>
        protected internal override string _UrlPath { get => "/service/fbs/file/info/" + objectId; }

        internal string objectId { get; set; }

        public FetchFileDetailInfoClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        public async Task<FetchFileDetailInfoResponseModel?> GetAsync(CommonInjectionModel injectionModel, string objectId)
        {
            this.objectId = objectId;
            var responseModel = await SendAsync<FetchFileDetailInfoResponseModel?>(HttpMethod.Get, null, injectionModel);

            return responseModel;
        }
    }
}
