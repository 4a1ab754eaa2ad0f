/*
 * Creates a folder on the server with a URL-encoded POST to "/service/fbs/folder/" plus an object
 * ID. An optional cancellation token is passed to SendAsync as ct.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using System.Text;

namespace GalmeRen.API.Repositories.Upload
{
    public class CreateFolderToServerRepository : IRepository<CreateFolderToServerClient>
    {
        public CreateFolderToServerClient GetClient(InternetProtocolType internetProtocol) => new CreateFolderToServerClient(internetProtocol);
    }

    public class CreateFolderToServerClient : ApiClientBase
    {
        // アップロード用のパス
        protected internal override string _UrlPath { get => "/service/fbs/folder/" + _objectId; }

        /// <summary>
        /// Empty until PostAsync runs, which gives the path "/service/fbs/folder/".
        /// </summary>
        internal string _objectId = string.Empty;

        public CreateFolderToServerClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<CreateFolderToServerResponseModel?> PostAsync(CommonInjectionModel? injectionModel, string objectId, CreateFolderToServerRequestModel requestModel, CancellationToken? cancelToken = null)
        {
            // The ID is stored before the null check, so even a call that sends nothing changes
            // the ID the client holds.
            _objectId = objectId;

            // Without an injection model, nothing is sent and the result is null.
            if (injectionModel != null)
            {
                //リクエストボディを生成
                var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


                //アップロード用HTTPリクエスト送信
                return await SendAsync<CreateFolderToServerResponseModel>(HttpMethod.Post, content, injectionModel, ct: cancelToken);
            }
            return null;
        }


    }
}
