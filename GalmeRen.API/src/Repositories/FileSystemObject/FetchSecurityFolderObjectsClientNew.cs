/*
 * Fetches the folder list within the securitybackup area for an object id, or its root when the id
 * is null or empty, by HTTP GET and returns FetchObjectInfoResponseModelNew. As an
 * IFetchObjectsClient it matches the GetAsync shape of FetchObjectsClientNew and differs in using
 * the securitybackup path. Every call is sent with timeout 3600 and the optional token.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Attributes;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using systemModels = System.Net.Http;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 フォルダー一覧取得（web API）を呼び出すHTTPクライアントです。        
    /// </summary>
    public class FetchSecurityFolderObjectsClientNew : ApiClientBase, IFetchObjectsClient
    {
        #region メンバ変数
        /// <summary>
        /// 対象ASW_OBJECT_ID。
        /// </summary>
        internal string _ObjectId { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public FetchSecurityFolderObjectsClientNew(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "abc" gives "/service/fbs/securitybackup/folder/abc/list"; an empty id gives
        /// "/service/fbs/securitybackup/folder/list".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/securitybackup/folder/" + (string.IsNullOrEmpty(_ObjectId) ? string.Empty : _ObjectId + "/") + "list";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// フォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル</param>
        /// <param name="objectId">オブジェクトID</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>web APIの実行結果。フォルダー一覧</returns>
        public async System.Threading.Tasks.Task<FetchObjectInfoResponseModelNew> GetAsync(CommonInjectionModel injectionModel, string objectId, FetchObjectInfoRequestModelNew queryParams, CancellationToken? token = null)
        {
            _ObjectId = objectId;

            // systemModels is an alias for System.Net.Http, so this is the same HttpMethod.Get
            // used elsewhere; the arguments are positional up to the query dictionary.
            return await SendAsync<FetchObjectInfoResponseModelNew>(
                       systemModels.HttpMethod.Get
                     , null /* content */
                     , injectionModel
                     , queryParams.GetDictionary<QueryStringKeyAttribute>()
                     , timeout: 3600
                     , ct: token
                     );
        }
        #endregion
    }
}
