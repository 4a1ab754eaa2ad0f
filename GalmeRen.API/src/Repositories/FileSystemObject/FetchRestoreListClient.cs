/*
 * Gets the restore folder list of an autobackup object by HTTP GET and returns
 * FetchRestoreListResponseModel. GetAsync stores the id for the _UrlPath override, passes the
 * request model as query parameters, and always sends with timeout 3600 and the optional
 * cancellation token. It implements IFetchRestoreListClient alongside
 * FetchSecurityFolderRestoreListClient, which differs only in its path segment.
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
    public class FetchRestoreListClient : ApiClientBase, IFetchRestoreListClient
    {
        #region メンバー変数

        /// <summary>
        /// ファイルオブジェクトID。
        /// </summary>
        internal string _fileId { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public FetchRestoreListClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "f1" gives "/service/fbs/autobackup/f1/restore"; a null id gives
        /// "/service/fbs/autobackup//restore".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/autobackup/" + _fileId + "/restore";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 復元フォルダー一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="fileId">対象のオブジェクトID。</param>
        /// <param name="requestModel">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。復元フォルダー一覧。</returns>
        public async Task<FetchRestoreListResponseModel> GetAsync(CommonInjectionModel injectionModel, string fileId, FetchRestoreListRequestModel requestModel, CancellationToken? cancelToken = null)
        {
            _fileId = fileId;

            // The nullable token is forwarded unchanged, so a caller that omits it sends null as
            // ct.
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
