/*
 * Provides the login client, which posts a form-encoded login body to the image auth login path
 * and retries transport failures. Because of this path, the base class treats any non-OK reply as
 * an ApiErrorException.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models.Authentication;
using System.Net.Http;
using System.Text;

namespace GalmeRen.API.Repositories;
public class LoginRepository : IRepository<LoginClient>
{
    public LoginClient GetClient(InternetProtocolType internetProtocol) => new LoginClient(internetProtocol);
}

public class LoginClient : ApiClientBase
{
    private const int MAX_TRY_COUNT = 3;

    protected internal override string _UrlPath => "/service/fbs/image_auth/login";

    public LoginClient(InternetProtocolType internetProtocolType)
        : base(internetProtocolType)
    {
    }

    public async Task<LoginResponseModel> PostAsync(LoginRequestModel model)
    {
        if (model is not null)
        {
            // Example: the first two HttpRequestException failures each wait 5 seconds and retry,
            // and the third is rethrown, so there are at most three attempts. Other exceptions,
            // such as ApiErrorException or TimeoutException, are not retried.
            for (int tryCount = 0; ;)
            {
                try
                {
                    // A fresh content object is built for each attempt.
                    StringContent content = new StringContent(model.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
                    return await this.SendAsync<LoginResponseModel>(
                        method: HttpMethod.Post,
                        content: content);
                }
                catch (HttpRequestException)
                {
                    if (++tryCount < MAX_TRY_COUNT)
                    {
                        // HttpRequestException が発生した場合は、5秒間隔で最大３回まで送信する。
                        await Task.Delay(5000);
                        continue;
                    }
                    throw;
                }
            }
        }
        // A null model sends nothing and yields null.
        return null;
    }
}
