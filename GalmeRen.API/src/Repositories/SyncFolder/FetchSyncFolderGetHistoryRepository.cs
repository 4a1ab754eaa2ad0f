/*
 * Lists sync-folder history with a GET, sending no body, to a fixed path. The repository returns a
 * new client on each GetClient call.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderGetHistoryRepository : IRepository<FetchSyncFolderGetHistoryClient>
    {
        public FetchSyncFolderGetHistoryClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderGetHistoryClient(internetProtocol);
    }

    public class FetchSyncFolderGetHistoryClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/sync/history/list"; }

        public FetchSyncFolderGetHistoryClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        /// <summary>
        /// The request model is not sent as a body. Instead, the dictionary from
        /// GetDictionary&lt;QueryStringKeyAttribute&gt;() goes to SendAsync as queryParams,
        /// together with the injected common data.
        /// </summary>
        public async Task<FetchSyncFolderGetHistoryResponseModel?> GetAsync(CommonInjectionModel injectionModel, FetchSyncFolderGetHistoryRequestModel requestModel)
        {
            //HTTPリクエスト Get送信
            return await SendAsync<FetchSyncFolderGetHistoryResponseModel>(HttpMethod.Get, null, injectionModel, queryParams: requestModel.GetDictionary<QueryStringKeyAttribute>());
        }
    }
}
