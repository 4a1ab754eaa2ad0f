/*
 * Updates an existing sync folder with a PUT to "/service/fbs/sync/" followed by the folder's
 * object ID. It reuses the create request and response models, and the repository returns a new
 * client on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using System.Net.Http;
using System.Text;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderEditRepository
    {
        public FetchSyncFolderEditClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderEditClient(internetProtocol);
    }

    public class FetchSyncFolderEditClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/sync/" + objectId; }

        /// <summary>
        /// Null until PutAsync sets it.
        /// </summary>
        internal string objectId { get; set; }

        public FetchSyncFolderEditClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<FetchSyncFolderNewCreateResponseModel?> PutAsync(CommonInjectionModel injectionModel, string objectId, FetchSyncFolderNewCreateRequestModel requestModel)
        {
            // This must be set before SendAsync, because _UrlPath concatenates this value; e.g.
            // "abc" gives "/service/fbs/sync/abc".
            this.objectId = objectId;

            //リクエストボディを生成
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


            //HTTPリクエスト Put送信
            return await SendAsync<FetchSyncFolderNewCreateResponseModel>(HttpMethod.Put, content, injectionModel);
        }
    }
}
