/*
 * Posts a sync folder withdrawal request to a fixed path and returns the parsed response. The
 * request model builds the whole form-encoded body.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.SyncFolder
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class FetchSyncFolderWithdrawalClient : ApiClientBase
    {
        protected internal override string _UrlPath { get; } = "/service/fbs/sync/withdrawal";

        public FetchSyncFolderWithdrawalClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        { }

        public async Task<FetchSyncFolderWithdrawalResponseModel> PostAsync(CommonInjectionModel injectionModel,
            FetchSyncFolderWithdrawalRequestModel requestModel)
        {
            // UTF-8 text with the form content type; the model alone decides the field names and
            // values.
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8,
                ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

            var responseModel =
                await SendAsync<FetchSyncFolderWithdrawalResponseModel>(HttpMethod.Post, content, injectionModel);

            return responseModel;
        }
    }
}
