/*
 * Fetches a tool information XML file by HTTP GET and returns it as
 * AzkExternalInformationResponseModel. GetAsync first stores the tool code on the instance, the
 * _UrlPath override builds "/etc/{code}/pc_oem.xml" from it, and the base SendAsync sends the
 * request. The code is instance state shared between GetAsync and _UrlPath, so it has to be set
 * before the request is sent.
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
    /// 安心おまかせバックアップのツール情報ファイル（Web API）を呼び出すHTTPクライアントです。
    /// </summary>
    public class AzkExternalInformationClient : ApiClientBase
    {
        #region メンバ変数
        /// <summary>
        /// ツールコード。
        /// </summary>
        internal string _LV_tool_codce { get; set; }

        #endregion // メンバ変数

        #region コンストラクタ
        public AzkExternalInformationClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Example: a tool code of "abc" gives "/etc/abc/pc_oem.xml"; a null code concatenates as
        /// an empty string, giving "/etc//pc_oem.xml".
        /// </summary>
        protected internal override string _UrlPath => "/etc/" + this._LV_tool_codce + "/pc_oem.xml";
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 以下のツール情報ファイルをダウンロードしてAzkExternalInformationResponseModelに格納して返却する。
        /// http//localhost/etc//lv_protool/pc_oem.xml。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="toolCode">ツールコード。</param>
        /// <returns>web APIの実行結果。ツール情報ファイル。</returns>
        public async System.Threading.Tasks.Task<AzkExternalInformationResponseModel> GetAsync(CommonInjectionModel injectionModel, string toolCode)
        {
            _LV_tool_codce = toolCode;
            using (new HttpClient())
            {
                // With a null injection model no request is sent and the method returns null,
                // although the tool code has already been stored on the instance.
                if (injectionModel != null)
                {
                    return await SendAsync<AzkExternalInformationResponseModel>(method: HttpMethod.Get
                                                                       , content: null
                                                                       , injectionModel: injectionModel
                                                                       );
                }
                return null;
            }
            #endregion
        }
    }
}
