/*
 * Requests the restore point list of an autobackup object by HTTP GET and returns
 * FetchRestorePointsResponseModel. GetAsync stores the id for the _UrlPath override and sends with
 * no query parameters, timeout 3600 and an optional cancellation token. It implements
 * IFetchRestorePoints together with FetchSecurityFolderRestorePointsClient, whose only difference
 * is the path segment.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Threading;
using System;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心おまかせバックアップ 復元世代一覧取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchRestorePointsClient : ApiClientBase, IFetchRestorePoints
    {
        #region メンバー変数

        /// <summary>
        /// ファイルオブジェクトID。
        /// </summary>
        internal string _fileId { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public FetchRestorePointsClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: id "f1" gives "/service/fbs/autobackup/f1/restorepoint"; a null id gives
        /// "/service/fbs/autobackup//restorepoint".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/autobackup/" + _fileId + "/restorepoint";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 復元月一覧を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="fileId">対象のオブジェクトID。</param>
        /// <param name="cancelToken">キャンセルトークン。</param>
        /// <returns>web APIの実行結果。復元月一覧。</returns>
        public async System.Threading.Tasks.Task<FetchRestorePointsResponseModel> GetAsync(CommonInjectionModel injectionModel, string fileId, CancellationToken? cancelToken = null)
        {
            _fileId = fileId;

            // No queryParams argument is given, so the id in the path is the only input that
            // depends on the call.
            return await SendAsync<FetchRestorePointsResponseModel>(
                       method: HttpMethod.Get
                     , content: null
                     , injectionModel: injectionModel
                     , timeout: 3600
                     , ct: cancelToken
                     );
        }
        #endregion
    }
}
