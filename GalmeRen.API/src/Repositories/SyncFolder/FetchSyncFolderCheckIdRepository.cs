/*
 * Provides a repository that returns a new client on each GetClient call, and a client that posts
 * a sync-folder ID check to a fixed path. The request model's GetRequestBody text becomes a UTF-8,
 * URL-encoded body. The inherited SendAsync sends that body with the injected common data and
 * parses the typed response.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using System.Text;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderCheckIdRepository : IRepository<FetchSyncFolderCheckIdClient>
    {
        /// <summary>
        /// Nothing is cached, so each caller works with its own client.
        /// </summary>
        public FetchSyncFolderCheckIdClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderCheckIdClient(internetProtocol);
    }

    public class FetchSyncFolderCheckIdClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/sync/id/check"; }

        public FetchSyncFolderCheckIdClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<FetchSyncFolderCheckIdResponseModel?> PostAsync(CommonInjectionModel injectionModel, FetchSyncFolderCheckIdRequestModel requestModel)
        {
            //リクエストボディを生成
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


            //HTTPリクエスト Post送信
            return await SendAsync<FetchSyncFolderCheckIdResponseModel>(HttpMethod.Post, content, injectionModel);
        }
    }
}
