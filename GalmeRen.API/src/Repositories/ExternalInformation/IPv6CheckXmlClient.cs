/*
 * Downloads the ngn_check.xml file under a caller-chosen folder by HTTP GET and returns it as
 * IPv6CheckXmlResponseModel. GetAsync saves the folder name on the instance, the _UrlPath override
 * reads it to form the path, and the base SendAsync performs the request.
 */
using GalmeRen.API.Models;
using System.Net.Http;
using GalmeRen.API.Const;
using GalmeRen.API.Models.ExternalInformation;
using System;
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Repositories.ExternalInformation
{
    /// <summary>
    /// 安心おまかせバックアップのIPv6検証用トップページ（Web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class IPv6CheckXmlClient : ApiClientBase
    {
        #region メンバ変数

        /// <summary>
        /// 保管庫。
        /// </summary>
        internal string _toolFolder { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public IPv6CheckXmlClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: toolFolder "abc" yields "/etc/abc/ngn_check.xml"; a null or empty folder yields
        /// "/etc//ngn_check.xml".
        /// </summary>
        protected internal override string _UrlPath => "/etc/" + this._toolFolder + "/ngn_check.xml";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// /etc//ngn_check.xml
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="toolFolder">保管庫。</param>
        /// <returns>web APIの実行結果。IPv6検証用トップページ情報。</returns>
        public async System.Threading.Tasks.Task<IPv6CheckXmlResponseModel> GetAsync(CommonInjectionModel injectionModel, string toolFolder)
        {
            // This has to come before SendAsync, because _UrlPath is built from this property
            // rather than from a parameter.
            _toolFolder = toolFolder;
            using (new System.Net.Http.HttpClient())
            {
                // A null injection model skips the request and yields null, yet _toolFolder has
                // still been overwritten.
                if (injectionModel != null)
                {
                    return await SendAsync<IPv6CheckXmlResponseModel>(method: HttpMethod.Get
                                                                       , content: null
                                                                       , injectionModel: injectionModel
                                                                     );
                }
                return null;
            }
        }
        #endregion
    }
}
