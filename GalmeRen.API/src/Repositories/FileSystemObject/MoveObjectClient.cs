/*
 * Moves an object by HTTP POST to "/service/fbs/folder/{id}/move_to" and returns
 * MoveObjectResponseModel. PostAsync stores the id for the _UrlPath override and wraps the request
 * model's body as UTF-8 text with the content type from
 * ApiConstFactory.Const.CONTENT_TYPE_URLENCODED. It sends with the required cancellation token and
 * API_TIME_OUT.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// MoveObjectInfo（web API）を呼び出すためのHTTPクライアントです。
    /// </summary>
    public class MoveObjectClient : ApiClientBase
    {
        /// <summary>タイムアウト秒（0：無制限）。 36000 =600分</summary>
        private const int API_TIME_OUT = 36000;

        #region コンストラクタ
        public MoveObjectClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 対象のオブジェクトID。
        /// </summary>
        internal string objectId { get; set; }

        protected internal override string _UrlPath => "/service/fbs/folder/" + objectId + "/move_to";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// オブジェクトを移動する。
        /// </summary>
        public async System.Threading.Tasks.Task<MoveObjectResponseModel> PostAsync(CommonInjectionModel injectionModel, string objectId, MoveObjectRequestModel requestModel, CancellationToken cancelToken)
        {
            // this. is needed because the parameter hides the property, and the path is read from
            // the property.
            this.objectId = objectId;

            // The body string comes entirely from GetRequestBody; StringContent adds the UTF-8
            // encoding and the media type.
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

            return await SendAsync<MoveObjectResponseModel>(
                       method: HttpMethod.Post
                       , content: content
                       , injectionModel: injectionModel
                       , ct: cancelToken
                       , timeout: API_TIME_OUT
                       );
        }
        #endregion
    }
}
