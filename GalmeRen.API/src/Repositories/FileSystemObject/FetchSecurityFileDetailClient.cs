/*
 * Fetches the details of one file from the securitybackup area by HTTP GET and returns
 * FetchSecurityFileDetailResponseModel. GetAsync writes the file id into the instance property
 * that the _UrlPath override appends to the base path. It then sends with the optional
 * cancellation token and no query parameters or timeout.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 ファイル詳細取得（web API）を呼び出すためのHTTPクライアントです。
    /// /securitybackup/file/(file_id) 
    /// </summary>
    public class FetchSecurityFileDetailClient : ApiClientBase
    {
        #region コンストラクタ
        public FetchSecurityFileDetailClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ 

        /// <summary>
        /// 対象ファイル：オブジェクトID。
        /// </summary>
        internal string fileId { get; set; }

        /// <summary>
        /// Example: id "f1" gives "/service/fbs/securitybackup/file/f1"; a null id leaves the path
        /// ending in "file/".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/securitybackup/file/" + fileId;
        #endregion

        #region 公開メソッド

        /// <summary>
        /// 安心復元 ファイル詳細を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="fileId">ファイルオブジェクトID</param>
        /// <returns>web APIの実行結果。ファイル詳細情報</returns>
        public async System.Threading.Tasks.Task<FetchSecurityFileDetailResponseModel> GetAsync(CommonInjectionModel injectionModel, string fileId, CancellationToken? cancelToken = null)
        {
            // The parameter shadows the property, so this. is needed; without it the parameter
            // would be assigned to itself and the path would use a stale id.
            this.fileId = fileId;
            FetchSecurityFileDetailResponseModel response = await SendAsync<FetchSecurityFileDetailResponseModel>(
                method: HttpMethod.Get,
                content: null,
                injectionModel: injectionModel,
                ct: cancelToken
            );
            return response;
        }
        #endregion
    }
}
