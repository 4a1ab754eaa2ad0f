/*
 * Starts an auto-backup run with a URL-encoded POST to "/service/fbs/autobackup/start" and returns
 * the parsed start response. The repository returns a new client on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using System.Text;

namespace GalmeRen.API.Repositories.Upload
{
    public class AutoBackupStartRepository : IRepository<AutoBackupStartClient>
    {
        public AutoBackupStartClient GetClient(InternetProtocolType internetProtocol) => new AutoBackupStartClient(internetProtocol);
    }

    public class AutoBackupStartClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/autobackup/start"; }


        public AutoBackupStartClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<AutoBackupStartResponseModel?> PostAsync(CommonInjectionModel? injectionModel, AutoBackupStartRequestModel requestModel)
        {
            // A null injection model skips the request and returns null, as the end client does.
            if (injectionModel != null)
            {
                //リクエストボディを生成
                var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


                // The body comes from GetRequestBody, and unlike the end and upload calls, no
                // extra headers are added.
                return await SendAsync<AutoBackupStartResponseModel>(HttpMethod.Post, content, injectionModel);
            }
            return null;
        }
    }
}
