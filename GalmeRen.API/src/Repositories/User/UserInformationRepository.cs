/*
 * Fetches member information with a GET to "/service/fbs". It passes an empty URL-encoded body and
 * the injected common data to SendAsync and returns the parsed response, and the repository
 * returns a new client on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.User;
using System.Text;

namespace GalmeRen.API.Repositories.User
{
    public class UserInformationRepository : IRepository<UserInformationClient>
    {
        public UserInformationClient GetClient(InternetProtocolType internetProtocol) => new UserInformationClient(internetProtocol);
    }

    public class UserInformationClient : ApiClientBase
    {
        // メモリアプリで使うパス
        protected internal override string _UrlPath { get => "/service/fbs"; }


        public UserInformationClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        /// <summary>
        /// 会員情報を取得する。
        /// </summary>
        /// <returns></returns>
        public async Task<UserInformationResponseModel?> GetAsync(CommonInjectionModel injectionModel)
        {
            using (var httpClient = new HttpClient())
            {
                // The body is empty text but still carries the URL-encoded content type constant.
                var content = new StringContent("", Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
                return await SendAsync<UserInformationResponseModel>(HttpMethod.Get, content, injectionModel);
            }
        }
    }
}
