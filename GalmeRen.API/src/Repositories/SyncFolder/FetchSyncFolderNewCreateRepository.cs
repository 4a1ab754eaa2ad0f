/*
 * Creates a sync folder with a URL-encoded POST to "/service/fbs/sync". The edit client sends the
 * same request model by PUT to this path plus an object ID, and the repository returns a new
 * client on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using System.Net.Http;
using System.Text;


namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderNewCreateRepository : IRepository<FetchSyncFolderNewCreateClient>
    {
        public FetchSyncFolderNewCreateClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderNewCreateClient(internetProtocol);
    }

    public class FetchSyncFolderNewCreateClient : ApiClientBase
    {

        protected internal override string _UrlPath { get => "/service/fbs/sync"; }

        public FetchSyncFolderNewCreateClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }
        /// <summary>
        /// The body is GetRequestBody's text in UTF-8, and SendAsync parses the reply into the
        /// create response model.
        /// </summary>
        public async Task<FetchSyncFolderNewCreateResponseModel?> PostAsync(CommonInjectionModel injectionModel, FetchSyncFolderNewCreateRequestModel requestModel)
        {
            //リクエストボディを生成
            var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


            //HTTPリクエスト Post送信
            return await SendAsync<FetchSyncFolderNewCreateResponseModel>(HttpMethod.Post, content, injectionModel);
        }
    }
}
