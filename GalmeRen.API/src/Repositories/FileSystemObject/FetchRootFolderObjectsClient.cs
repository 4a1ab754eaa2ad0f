/*
 * Lists the folders at the root by HTTP GET on a fixed path and returns
 * FetchObjectInfoResponseModelNew. The client stores no id, so its only per-call inputs are the
 * injection model, the query parameters built from the request model through GetDictionary over
 * QueryStringKeyAttribute, and an optional timeout.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// ルートフォルダー一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchRootFolderObjectsClient : ApiClientBase
    {
        #region コンストラクタ
        public FetchRootFolderObjectsClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        protected internal override string _UrlPath => "/service/fbs/folder/list";
        #endregion

        #region 公開メソッド

        /// <summary>
        /// rootフォルダ配下のフォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。フォルダー一覧</returns>
        public async System.Threading.Tasks.Task<FetchObjectInfoResponseModelNew> GetAsync(CommonInjectionModel injectionModel, FetchRootObjectInfoRequestModel queryParams, int timeout = -1)
        {
            // -1 means no timeout was given; the second SendAsync call then omits the timeout
            // argument and the base default applies. Any other value, including 0 or a negative
            // other than -1, is forwarded unchanged.
            if (timeout != -1)
            {
                return await SendAsync<FetchObjectInfoResponseModelNew>(
                           method: HttpMethod.Get
                         , content: null
                         , injectionModel: injectionModel
                         , queryParams: queryParams.GetDictionary<QueryStringKeyAttribute>()
                         , timeout: timeout);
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
