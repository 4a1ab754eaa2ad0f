/*
 * Requests the folder listing under one object by HTTP GET and returns
 * FetchObjectInfoResponseModelNew. GetAsync stores the object id on the instance for the _UrlPath
 * override. It turns the request model into query parameters with GetDictionary over
 * QueryStringKeyAttribute. It then makes one of two SendAsync calls, depending on whether a
 * timeout was given.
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
    public class FetchFolderObjectsClient : ApiClientBase
    {
        #region メンバ変数
        /// <summary>
        /// 対象オブジェクトID。
        /// </summary>
        internal string _ObjectId { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public FetchFolderObjectsClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Unlike FetchObjectsClient, a null or empty id is not dropped: id "abc" gives
        /// "/service/fbs/folder/abc/list", while null gives "/service/fbs/folder//list".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/folder/" + _ObjectId + "/list";
        #endregion

        #region 公開メソッド

        /// <summary>
        ///rootフォルダ配下のフォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="objectId">対象のオブジェクトID。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。フォルダー一覧</returns>
        public async System.Threading.Tasks.Task<FetchObjectInfoResponseModelNew> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchObjectInfoRequestModelNew queryParams, int timeout = -1)
        {
            _ObjectId = objectId;

            // -1 is the sentinel for no caller timeout; in that case the second SendAsync runs
            // without a timeout argument, so the base default applies. Any other value, including
            // 0, is forwarded as is.
            if(timeout != -1)
            {
                return await SendAsync<FetchObjectInfoResponseModelNew>(
                           method: HttpMethod.Get
                         , content: null
                         , injectionModel: injectionModel
                         , queryParams: queryParams.GetDictionary<QueryStringKeyAttribute>()
                         , timeout: timeout
                         );
            }

            return await SendAsync<FetchObjectInfoResponseModelNew>(
                       method: HttpMethod.Get
                     , content: null
                     , injectionModel: injectionModel
                     , queryParams: queryParams.GetDictionary<QueryStringKeyAttribute>()
                     );
        }

        #endregion
    }
}
