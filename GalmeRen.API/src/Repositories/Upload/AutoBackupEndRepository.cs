/*
 * Reports the end of an auto-backup run with a URL-encoded POST to a fixed path. The request adds
 * a custom header carrying the request model's AutoBackupId, and the repository returns a new
 * client on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using System.Text;

namespace GalmeRen.API.Repositories.Upload
{
    public class AutoBackupEndRepository : IRepository<AutoBackupEndClient>
    {
        public AutoBackupEndClient GetClient(InternetProtocolType internetProtocol) => new AutoBackupEndClient(internetProtocol);
    }

    public class AutoBackupEndClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs/autobackup/end"; }


        public AutoBackupEndClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<AutoBackupEndResponseModel?> PostAsync(CommonInjectionModel? injectionModel, AutoBackupEndRequestModel requestModel)
        {
            // With no injection model, nothing is sent and the result is null.
            if (injectionModel != null)
            {
                //拡張ヘッダを追加
                var additionalHeader = new Dictionary<string, string>();
                // The header name comes from the shared constants; the auto-backup chunk upload
                // sends the same header.
                additionalHeader.Add(ApiConstFactory.Const.HEADER_X_FBS_AUTO_BACKUP_ID, requestModel.AutoBackupId);

                //リクエストボディを生成
                var content = new StringContent(requestModel.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


                //アップロード用HTTPリクエスト送信
                return await SendAsync<AutoBackupEndResponseModel>(HttpMethod.Post, content, injectionModel, additionalHeader: additionalHeader);
            }
            return null;
        }
    }
}
