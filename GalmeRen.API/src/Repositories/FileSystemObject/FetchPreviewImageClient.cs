/*
 * Downloads the preview image of one file by HTTP GET and returns FetchPreviewImageResponseModel.
 * DownloadPreviewImageAsync stores the file id for the _UrlPath override and converts the request
 * model into query parameters with GetDictionary over QueryStringKeyAttribute. It sends without a
 * timeout or cancellation token, so base defaults apply.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// プレビュー画像取得（web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class FetchPreviewImageClient : ApiClientBase
    {
        #region メンバー変数
        /// <summary>
        /// ファイルオブジェクトID。
        /// </summary>
        internal string _fileId { get; set; }
        #endregion

        #region コンストラクタ
        public FetchPreviewImageClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: file id "f1" yields "/service/fbs/preview/f1/download"; a null id yields
        /// "/service/fbs/preview//download".
        /// </summary>
        protected internal override string _UrlPath => "/service/fbs/preview/" + _fileId + "/download";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// プレビュー画像をダウンロードする。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="fileId">ファイルオブジェクトID。</param>
        /// <param name="requestModel">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。プレビュー画像情報。</returns>
        public async System.Threading.Tasks.Task<FetchPreviewImageResponseModel> DownloadPreviewImageAsync(CommonInjectionModel injectionModel, string fileId, FetchPreviewImageRequestModel requestModel)
        {
            // The id is held on the instance, so overlapping calls on one client share it, and
            // _UrlPath reads whichever id was stored last.
            _fileId = fileId;

            FetchPreviewImageResponseModel response = await SendAsync<FetchPreviewImageResponseModel>(
                method: HttpMethod.Get,
                content: null,
                injectionModel: injectionModel,
                queryParams: requestModel.GetDictionary<QueryStringKeyAttribute>()
            );

            return response;
        }
        #endregion
    }
}
