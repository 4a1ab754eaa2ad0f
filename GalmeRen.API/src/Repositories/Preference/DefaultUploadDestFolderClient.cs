/*
 * Fetches the default upload destination folder with a GET whose query comes from the request
 * model. A null injection model skips the request and returns null.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Preference;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.Preference
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class DefaultUploadDestFolderClient : ApiClientBase
    {
        protected internal override string _UrlPath { get; } = "/service/fbs/defaultfolder";
        public DefaultUploadDestFolderClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        public async Task<DefaultUploadDestFolderResponseModel?> GetAsync(CommonInjectionModel injectionModel, DefaultUploadDestFolderRequestModel requestModel)
        {
            using var httpclient = new HttpClient();

            if (injectionModel is not null)
            {
                var queryParams = new Dictionary<string, string>();
                var param = "";
                var content = new StringContent(param, Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

                // The request data travels in the query parameters taken from requestModel. The
                // attached form content has an empty body.
                var responseModel = await SendAsync<DefaultUploadDestFolderResponseModel>(
                    HttpMethod.Get,
                    content,
                    injectionModel,
                    requestModel.GetQueryParameter()
                    );

                return responseModel;
            }

            return null;
        }
    }
}
