/*
 * Lists folders under an object, or under the root when no id is given, by HTTP GET and returns
 * FetchObjectInfoResponseModel. GetAsync stores the id for the _UrlPath override and converts the
 * request model into query parameters. It picks its timeout from per-instance state: the first
 * call on an instance passes API_TIME_OUT, and later calls leave the timeout to the base default.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心おまかせバックアップ フォルダー一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchObjectsClient : ApiClientBase
    {

        /// <summary>初回リクエストでのみ使用するTimeout値。</summary>
        private const int API_TIME_OUT = 3600;

        /// <summary>
        /// 対象オブジェクトID。
        /// </summary>
        internal string _ObjectId { get; set; }

        /// <summary>
        /// 初回リクエストかどうか。
        /// </summary>
        private bool isFirstRequest = true;

        #region コンストラクタ
        public FetchObjectsClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "abc" gives "/service/fbs/folder/abc/list"; a null or empty id collapses to
        /// "/service/fbs/folder/list".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/folder/" + (string.IsNullOrEmpty(_ObjectId) ? string.Empty : _ObjectId + "/") + "list";
        #endregion

        #region 公開メソッド

        /// <summary>
        /// rootフォルダ配下のフォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="objectId">対象のオブジェクトID。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。フォルダー一覧</returns>
        public async System.Threading.Tasks.Task<FetchObjectInfoResponseModel> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchObjectInfoRequestModel queryParams)
        {
            // This is assigned first because _UrlPath reads it when the path is built.
            _ObjectId = objectId;

            if (isFirstRequest)
            {
                // The flag is cleared before the await, so even if the first request throws or is
                // slow, every later call on this instance uses the default timeout.
                isFirstRequest = false;
                return await SendAsync<FetchObjectInfoResponseModel>(
                           method: HttpMethod.Get
                         , content: null
                         , injectionModel: injectionModel
                         , queryParams: queryParams.GetDictionary<QueryStringKeyAttribute>()
                         , timeout: API_TIME_OUT
                         );
            }
            else
            {
                return await SendAsync<FetchObjectInfoResponseModel>(
                           method: HttpMethod.Get
                         , content: null
                         , injectionModel: injectionModel
                         , queryParams: queryParams.GetDictionary<QueryStringKeyAttribute>()
                         );
            }
        }
        #endregion
    }
}
