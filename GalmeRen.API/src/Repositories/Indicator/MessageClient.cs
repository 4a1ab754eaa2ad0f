/*
 * Fetches the message list with a plain GET to a fixed path whose query string already contains
 * device=2, and returns the parsed response.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Indicator;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.Indicator
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class MessageClient : ApiClientBase
    {
        public MessageClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        { }

        /// <summary>
        /// The query is part of the path itself, because GetAsync passes no query dictionary.
        /// </summary>
        protected internal override string _UrlPath { get; } = "/service/fbs/messages?device=2";

        public async Task<MessageResponseModel> GetAsync(CommonInjectionModel injectionModel)
        {
            var responseModel = await SendAsync<MessageResponseModel>(HttpMethod.Get, null, injectionModel);
            return responseModel;
        }
    }
}
