/*
 * Fetches sync folder update notices with a GET to a fixed path. The request model's members
 * marked with QueryStringKey become the query string, and the parsed response is returned.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderUpdateNoticeClient : ApiClientBase
    {
        protected internal override string _UrlPath { get; } = "/service/fbs/sync/update";

        public FetchSyncFolderUpdateNoticeClient(InternetProtocolType internetProtocolType) 
            : base(internetProtocolType) { }

        public async Task<FetchSyncFolderUpdateNoticeResponseModel> GetAsync(CommonInjectionModel injectionModel,
            FetchSyncFolderUpdateNoticeRequestModel requestModel)
        {
            // No extra headers or cancellation token are passed to SendAsync.
            var responseModel = await SendAsync<FetchSyncFolderUpdateNoticeResponseModel>(HttpMethod.Get, null, injectionModel, requestModel.GetDictionary<QueryStringKeyAttribute>());
            return responseModel;
        }
    }
}
