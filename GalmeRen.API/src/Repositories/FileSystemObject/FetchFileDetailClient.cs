/*
 * Fetches the details of one file with a GET to the file path plus its id. The optional
 * cancellation token is forwarded as given.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class FetchFileDetailClient : ApiClientBase
    {
        /// <summary>
        /// Rebuilt on each read from _ObjectId, which GetAsync sets just before sending.
        /// </summary>
        protected internal override string _UrlPath { get => "/service/fbs/file/" + _ObjectId; }

        internal string _ObjectId { get; set; }

        public FetchFileDetailClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        public async Task<FetchFileDetailResponseModel?> GetAsync(CommonInjectionModel injectionModel, string objectId
            , CancellationToken? cancelToken = null)
        {
            _ObjectId = objectId;
            // No query string or extra headers are sent.
            var responseModel = await SendAsync<FetchFileDetailResponseModel?>(HttpMethod.Get, null, injectionModel
                , null, null, 0, 0, null, cancelToken);

            return responseModel;
        }
    }
}
