/*
 * Provides a repository that returns a new client on each GetClient call, and a client that posts
 * a sync-folder delete request to the fixed "/service/fbs/sync/delete" path. The body is the
 * request model's GetRequestBody text, sent as UTF-8 with the URL-encoded content type. The
 * inherited SendAsync returns the parsed response.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using System.Text;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderDeleteRepository : IRepository<FetchSyncFolderDeleteClient>
    {
        /// <summary>
        /// A fresh client is built for each call.
        /// </summary>
        public FetchSyncFolderDeleteClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderDeleteClient(internetProtocol);
    }

    public class FetchSyncFolderDeleteClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/sync/delete"; }

        public FetchSyncFolderDeleteClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<FetchSyncFolderDeleteResponseModel?> PostAsync(CommonInjectionModel injectionModel, FetchSyncFolderDeleteRequestModel requestModel)
        {
            //リクエストボディを生成
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


            //HTTPリクエスト Post送信
            return await SendAsync<FetchSyncFolderDeleteResponseModel>(HttpMethod.Post, content, injectionModel);
        }
    }
}
