/*
 * Gets the restore folder list of an object in the securitybackup area by HTTP GET and returns
 * FetchRestoreListResponseModel. GetAsync stores the id for the _UrlPath override, passes the
 * request model as query parameters, and sends with timeout 3600 and the optional token. It shares
 * IFetchRestoreListClient with FetchRestoreListClient, which uses the autobackup path instead.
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
    /// 安心おまかせバックアップ 復元フォルダー一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchSecurityFolderRestoreListClient : ApiClientBase, IFetchRestoreListClient
    {
        #region メンバー変数

        /// <summary>
        /// ファイルオブジェクトID。
        /// </summary>
        internal string _fileId { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public FetchSecurityFolderRestoreListClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "f1" gives "/service/fbs/securitybackup/f1/restore"; a null id gives
        /// "/service/fbs/securitybackup//restore".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/securitybackup/" + _fileId + "/restore";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 復元フォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="fileId">ファイルオブジェクトID。</param>
        /// <param name="requestModel">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。復元フォルダー一覧。</returns>
        public async Task<FetchRestoreListResponseModel> GetAsync(CommonInjectionModel injectionModel, string fileId, FetchRestoreListRequestModel requestModel, CancellationToken? cancelToken = null)
        {
            // This is set before sending because _UrlPath reads it, and overlapping calls on one
            // instance share this value.
            _fileId = fileId;

            return await SendAsync<FetchRestoreListResponseModel>(
                       method: HttpMethod.Get
                     , content: null
                     , injectionModel: injectionModel
                     , queryParams: requestModel.GetDictionary<QueryStringKeyAttribute>()
                     , timeout: 3600
                     , ct: cancelToken
                     );
        }
        #endregion
    }
}
