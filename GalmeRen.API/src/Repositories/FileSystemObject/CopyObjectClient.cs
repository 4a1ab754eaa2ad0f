/*
 * Copies a folder object on the server with a form-encoded POST to a path built from the object
 * id, and returns the parsed CopyObjectResponseModel.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class CopyObjectClient : ApiClientBase
    {
        /// <summary>
        /// For objectId "42" this gives "/service/fbs/folder/42/copy"; the field is read on access,
        /// so PostAsync sets it first.
        /// </summary>
        protected internal override string _UrlPath { get => "/service/fbs/folder/" + objectId + "/copy"; }

        internal string objectId { get; set; }

        /// <summary>
        /// Passed in the argument slot where FetchAllObjectsClient passes its timeout and most
        /// other calls pass 0.
        /// </summary>
        private const int API_TIME_OUT = 36000;

        public CopyObjectClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        public async Task<CopyObjectResponseModel?> PostAsync(CommonInjectionModel injectionModel, string objectId, CopyObjectRequestModel requestModel, CancellationToken ct)
        {
            this.objectId = objectId;
            // The request model alone supplies the whole body text.
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
            var responseModel = await SendAsync<CopyObjectResponseModel?>(HttpMethod.Post, content, injectionModel
                , null, null, 0, API_TIME_OUT, null, ct);
            return responseModel;
        }
    }
}
