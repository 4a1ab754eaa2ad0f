/*
 * Lists folders within the securitybackup area under an object, or at its root when no id is
 * given, by HTTP GET and returns FetchObjectInfoResponseModel. GetAsync saves the id for the
 * _UrlPath override and builds query parameters from the request model. It chooses the timeout
 * from instance state: the first call on an instance passes API_TIME_OUT, and each later one uses
 * the base default.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 フォルダー一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchSecurityFolderObjectsClient : ApiClientBase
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
        public FetchSecurityFolderObjectsClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "abc" gives "/service/fbs/securitybackup/folder/abc/list"; a null or empty
        /// id gives "/service/fbs/securitybackup/folder/list".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/securitybackup/folder/" + (string.IsNullOrEmpty(_ObjectId) ? string.Empty : _ObjectId + "/") + "list";
        #endregion

        #region 公開メソッド

        /// <summary>
        /// フォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="objectId">対象のオブジェクトID。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。フォルダー一覧。</returns>
        public async System.Threading.Tasks.Task<FetchObjectInfoResponseModel> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchObjectInfoRequestModel queryParams)
        {
            // This is assigned first because _UrlPath reads it.
            _ObjectId = objectId;

            if (isFirstRequest)
            {
                // The flag is cleared before awaiting, so the longer timeout is used on the first
                // attempt even if it fails, and a retry on the same instance gets the default. A
                // new instance from FetchSecurityFolderObjectInfoRepository starts fresh.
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
