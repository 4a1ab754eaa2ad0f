/*
 * Fetches an XML settings file whose path is built from an app mode string; e.g. mode "x" gives
 * "/etc/x/multiplicity_setting.xml". GetAsync stores the mode on the client first, because
 * _UrlPath reads AppMode. It then sends a GET with an empty URL-encoded body and no injection
 * model.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.UnApi;
using System.Text;

namespace GalmeRen.API.Repositories.UnApi
{
    public class UploadMultiplicityRepository : IRepository<UploadMultiplicityClient>
    {
        public UploadMultiplicityClient GetClient(InternetProtocolType internetProtocol) => new UploadMultiplicityClient(internetProtocol);
    }

    /// <summary>
    /// アップロード用多重度xmlファイルをGETで取得する。
    /// </summary>
    public class UploadMultiplicityClient : ApiClientBase
    {

        protected internal override string _UrlPath { get => "/etc/" + AppMode + "/multiplicity_setting.xml"; }
        public string AppMode { get; set; }

        public UploadMultiplicityClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        /// <summary>
        /// GETのHTTPリクエストを送る。
        /// 引数は、アプリモードを示す文字列。
        /// 出力は、XMLボディを読み取ったUploadMultiplicityResponseModel形式。
        /// </summary>
        /// <returns></returns>
        public async Task<UploadMultiplicityResponseModel?> GetAsync(string appMode)
        {
            // Replaces any mode set earlier. A null mode gives "/etc//multiplicity_setting.xml",
            // since concatenating null adds nothing.
            AppMode = appMode;
            var content = new StringContent("", Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

            return await SendAsync<UploadMultiplicityResponseModel>(HttpMethod.Get, content);
        }

    }
}
