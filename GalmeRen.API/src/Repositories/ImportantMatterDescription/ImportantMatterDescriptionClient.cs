/*
 * Requests the agreement information with a POST to a fixed path, sending an empty form-encoded
 * body, and returns the parsed response.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ImportantMatterDescription;
using System.Net.Http;
using System.Text;

using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.ImportantMatterDescription
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class ImportantMatterDescriptionClient : ApiClientBase
    {
        protected internal override string _UrlPath { get; } = "/service/fbs/agreement";

        public ImportantMatterDescriptionClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        public async Task<ImportantMatterDescriptionResponseModel> PostAsync(CommonInjectionModel injectionModel)
        {
            // The content is disposed when the method returns, after the awaited SendAsync has
            // finished with it.
            using var content = new StringContent(string.Empty, Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

            var responseModel =
                await SendAsync<ImportantMatterDescriptionResponseModel>(HttpMethod.Post, content, injectionModel);

            return responseModel;
        }
    }
}
