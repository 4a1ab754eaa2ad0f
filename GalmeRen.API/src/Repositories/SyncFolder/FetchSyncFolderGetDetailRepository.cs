/*
 * Reads one sync folder's details with a GET, sending no body, to "/service/fbs/sync/" plus the
 * folder's object ID. The repository returns a new client on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;

using System.Net.Http;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderGetDetailRepository : IRepository<FetchSyncFolderGetDetailClient>
    {
        public FetchSyncFolderGetDetailClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderGetDetailClient(internetProtocol);
    }

    public class FetchSyncFolderGetDetailClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/sync/" + objectId; }

        internal string objectId { get; set; }

        public FetchSyncFolderGetDetailClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<FetchSyncFolderGetDetailResponseModel?> GetAsync(CommonInjectionModel injectionModel, string objectId)
        {
            // This must be set before SendAsync because _UrlPath reads it. The path has the same
            // shape as the edit client's, but the method is GET instead of PUT.
            this.objectId = objectId;

            //HTTPリクエスト Get送信
            return await SendAsync<FetchSyncFolderGetDetailResponseModel>(HttpMethod.Get, null, injectionModel);
        }
    }
}
