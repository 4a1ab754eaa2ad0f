/*
 * Fetches the full listing of a server folder with a GET. The path may include a folder id. The
 * query string comes from the request model's members marked with QueryStringKey.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class FetchAllObjectsClient : ApiClientBase
    {
        protected internal override string _UrlPath
        {
            // A null or empty id gives "/service/fbs/folder/all_list", while id "5" gives
            // "/service/fbs/folder/5/all_list".
            get => "/service/fbs/folder/" + (string.IsNullOrEmpty(_ObjectId) ? string.Empty : _ObjectId + "/") + "all_list";
        }

        internal string _ObjectId { get; set; }

        public FetchAllObjectsClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        /// <summary>
        /// 非同期で、サーバー上のフォルダ情報全体を返します。
        /// </summary>
        /// <returns>リクエストに対するレスポンスを非同期で取得して、必要に応じて変換したデータ構造です。</returns>
        public async Task<FetchAllObjectInfoResponseModel?> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchAllObjectInfoRequestModel queryParams
            , CancellationToken ct, int timeout = -1)
        {
            _ObjectId = objectId;
            // The default timeout of -1 is sent as 0; any other value, including 0 itself, is
            // passed through unchanged.
            var responseModel = timeout == -1 ? await SendAsync<FetchAllObjectInfoResponseModel?>(HttpMethod.Get, null, injectionModel, queryParams.GetDictionary<Attributes.QueryStringKeyAttribute>(), null, 0, 0, null, ct) :
                await SendAsync<FetchAllObjectInfoResponseModel?>(HttpMethod.Get, null, injectionModel, queryParams.GetDictionary<Attributes.QueryStringKeyAttribute>(), null, 0, timeout, null, ct);

            return responseModel;
        }
    }
}
