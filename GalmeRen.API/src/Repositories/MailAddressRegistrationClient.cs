/*
 * Sends a mail address registration as a URL-encoded POST to the fixed "/service/fbs/email" path
 * and returns the response model that the inherited SendAsync parses.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.EMail;
using System.Text;

namespace GalmeRen.API.Repositories
{
    public class MailAddressRegistrationClient : ApiClientBase
    {
        protected internal override string _UrlPath { get => "/service/fbs/email"; }

        public MailAddressRegistrationClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }


        public async Task<MailAddressRegistrationResponseModel?> PostAsync(MailAddressRegistrationRequestModel model, CommonInjectionModel injectionModel)
        {
            using (var httpClient = new HttpClient())
            {
                // With a null model no request is built or sent, and the method returns null.
                if (model != null)
                {
                    //リクエストボディを生成
                    var content = new StringContent(model.GetRequestBody(), Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);


                    // injectionModel is passed through to SendAsync unchanged.
                    return await SendAsync<MailAddressRegistrationResponseModel>(HttpMethod.Post, content, injectionModel);

                }
                return null;
            }
        }
    }
}
