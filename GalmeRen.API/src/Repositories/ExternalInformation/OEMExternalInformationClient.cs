/*
 * Retrieves the pc_oem.xml tool file for one OEM enterprise by HTTP GET and returns
 * OEMExternalInformationResponseModel. GetAsync writes the enterprise code onto the instance, the
 * _UrlPath override splices it into the path, and the base SendAsync sends the request. Because
 * the code is instance state read by _UrlPath, it is assigned before sending.
 */
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;
using GalmeRen.API.Models.ExternalInformation;
using System;

namespace GalmeRen.API.Repositories.ExternalInformation
{
    /// <summary>
    /// 安心おまかせバックアップのOEM企業検証用トップページ（Web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class OEMExternalInformationClient : ApiClientBase
    {
        #region メンバ変数
        /// <summary>
        /// OEM 企業コード。
        /// </summary>
        internal string _OemEnterpriseCode { get; set; }
        #endregion // メンバ変数

        #region コンストラクタ
        public OEMExternalInformationClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: enterprise code "E01" produces "/etc/oem/E01/lv_protool/pc_oem.xml"; a null
        /// code produces "/etc/oem//lv_protool/pc_oem.xml".
        /// </summary>
        protected internal override string _UrlPath => "/etc/oem/" + this._OemEnterpriseCode + "/lv_protool/pc_oem.xml";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 以下のツール情報ファイルをダウンロードしてOEMExternalInformationResponseModelに格納して返却する。
        /// http//localhost/etc/oem/ {OEMcode} /lv_protool/pc_oem.xml。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="enterpriseCode">OEM 企業コード。</param>
        /// <returns>web APIの実行結果。安心おまかせバックアップのOEM企業検証用トップページ情報。</returns>
        public async System.Threading.Tasks.Task<OEMExternalInformationResponseModel> GetAsync(CommonInjectionModel injectionModel, string enterpriseCode)
        {
            _OemEnterpriseCode = enterpriseCode;
            using (new HttpClient())
            {
                // When the injection model is null nothing is sent and null is returned, so
                // callers must handle a null result as well as whatever SendAsync returns.
                if (injectionModel != null)
                {
                    return await SendAsync<OEMExternalInformationResponseModel>(method: HttpMethod.Get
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
