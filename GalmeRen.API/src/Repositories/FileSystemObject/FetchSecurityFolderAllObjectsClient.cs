/*
 * Retrieves every object beneath a securitybackup folder, or beneath the root when no id is given,
 * by HTTP GET and returns FetchAllObjectInfoResponseModel. GetAsync stores the id for the _UrlPath
 * override and converts the request model to query parameters. It makes one of two SendAsync calls
 * depending on whether a timeout was passed, and both forward the required cancellation token.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// フォルダー配下のオブジェクト一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchSecurityFolderAllObjectsClient : ApiClientBase
    {
        #region メンバ変数
        /// <summary>
        /// 対象ASW_OBJECT_ID。
        /// </summary>
        internal string _ObjectId { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public FetchSecurityFolderAllObjectsClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "abc" gives "/service/fbs/securitybackup/folder/abc/all_list"; a null or
        /// empty id gives "/service/fbs/securitybackup/folder/all_list".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/securitybackup/folder/" + (string.IsNullOrEmpty(_ObjectId) ? string.Empty : _ObjectId + "/") + "all_list";
        #endregion

        #region 公開メソッド

        /// <summary>
        /// フォルダー配下のオブジェクト一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="objectId">対象のオブジェクトID。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。フォルダー配下のオブジェクト一覧</returns>
        public async System.Threading.Tasks.Task<FetchAllObjectInfoResponseModel> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchAllObjectInfoRequestModel queryParams, System.Threading.CancellationToken ct, int timeout = -1)
        {
            _ObjectId = objectId;
            // -1 is the no-timeout sentinel: the fallback call omits timeout so the base default
            // is used, while any other value is passed through.
            if (timeout != -1)
            {
                // These positional arguments rely on SendAsync taking method, content, injection
                // model and query parameters in that order.
                return await SendAsync<FetchAllObjectInfoResponseModel>(
                           HttpMethod.Get
                         , null
                         , injectionModel
                         , queryParams.GetDictionary<QueryStringKeyAttribute>()
                         , timeout: timeout
                         , ct: ct);
            }

            return await SendAsync<FetchAllObjectInfoResponseModel>(
                       HttpMethod.Get
                     , null
                     , injectionModel
                     , queryParams.GetDictionary<QueryStringKeyAttribute>()
                     , ct: ct);            
        }
        #endregion
    }
}
