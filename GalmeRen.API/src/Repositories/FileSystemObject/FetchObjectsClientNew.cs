/*
 * Fetches the folder list for an object id, or the root list when the id is null or empty, by HTTP
 * GET and returns FetchObjectInfoResponseModelNew. It implements IFetchObjectsClient with the same
 * GetAsync shape as FetchSecurityFolderObjectsClientNew, so callers can swap the two sources.
 * Every call is sent with timeout 3600 and the optional cancellation token.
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
    /// 安心おまかせバックアップ フォルダー一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchObjectsClientNew : ApiClientBase, IFetchObjectsClient
    {
        #region メンバ変数
        /// <summary>
        /// 対象ASW_OBJECT_ID。
        /// </summary>
        internal string _ObjectId { get; set; }

        #endregion // メンバ変数

        #region コンストラクタ
        public FetchObjectsClientNew(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "abc" gives "/service/fbs/folder/abc/list"; an empty id gives
        /// "/service/fbs/folder/list".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/folder/" + (string.IsNullOrEmpty(_ObjectId) ? string.Empty : _ObjectId + "/") + "list";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// フォルダー一覧を取得する。
        /// 引数のasw_object_idに対しフォルダー一覧取得APIを実行して、
        /// 結果をFetchObjectInfoResponseModelNewに格納して返却する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="objectId">対象のオブジェクトID。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。フォルダー一覧。</returns>
        public async System.Threading.Tasks.Task<FetchObjectInfoResponseModelNew> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchObjectInfoRequestModelNew queryParams, System.Threading.CancellationToken? token = null)
        {
            _ObjectId = objectId;

            // Unlike FetchObjectsClient there is no first-request state: each call passes 3600,
            // and an omitted token is forwarded as null.
            return await SendAsync<FetchObjectInfoResponseModelNew>(
                       method: HttpMethod.Get
                     , content: null
                     , injectionModel: injectionModel
                     , queryParams: queryParams.GetDictionary<QueryStringKeyAttribute>()
                     , timeout: 3600
                     , ct: token
                     );
        }
        #endregion
    }
}
