/*
 * Fetches details for one object from the securitybackup file info endpoint by HTTP GET and
 * returns FetchSecurityFileDetailInfoResponseModel. GetAsync stores the id in the instance
 * property read by the _UrlPath override. It sends with no query parameters, timeout or
 * cancellation token, so base defaults apply.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 ファイル詳細（プレビュー画像なし）（web API）を呼び出すためのHTTPクライアントです。
    /// /securitybackup/file/info/(object_id) 
    /// </summary>
    public class FetchSecurityFileDetailInfoClient : ApiClientBase
    {
        #region コンストラクタ
        public FetchSecurityFileDetailInfoClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ 

        /// <summary>
        /// 対象オブジェクトID。
        /// </summary>
        internal string objectId { get; set; }

        /// <summary>
        /// Example: object id "o1" yields "/service/fbs/securitybackup/file/info/o1".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/securitybackup/file/info/" + objectId;
        #endregion

        #region 公開メソッド

        /// <summary>
        /// 安心復元 ファイル詳細（プレビュー画像なし）を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="objectId">ファイルオブジェクトID</param>
        /// <returns>web APIの実行結果。ファイル詳細情報</returns>
        public async System.Threading.Tasks.Task<FetchSecurityFileDetailInfoResponseModel> GetAsync(CommonInjectionModel injectionModel, string objectId)
        {
            // this. is required because the parameter shares the property's name; a plain
            // assignment would leave the property, and so the path, unchanged.
            this.objectId = objectId;
            FetchSecurityFileDetailInfoResponseModel response = await SendAsync<FetchSecurityFileDetailInfoResponseModel>(
                method: HttpMethod.Get,
                content: null,
                injectionModel: injectionModel
            );
            return response;
        }
        #endregion
    }
}
