/*
 * Runs a file search by HTTP GET on "/service/fbs/filesearch" and returns
 * SearchObjectInfoResponseModel. GetAsync turns the request model into a dictionary through
 * GetDictionary over QueryStringKeyAttribute, drops entries whose value is null, and sends the
 * rest as query parameters with timeout 3600. It implements ISearchObjectsClient and keeps no
 * per-call state on the instance.
 */
using GalmeRen.API.Models;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalmeRen.API.Const;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Attributes;
using System;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// ファイル検索（web API）を呼び出すための HTTPクライアントです。
    /// </summary>
    public class SearchObjectClient : ApiClientBase, ISearchObjectsClient
    {
        #region コンストラクタ
        public SearchObjectClient(InternetProtocolType internetProtocolType) : base(internetProtocolType)
        {
        }
        #endregion

        #region プロパティ
        protected internal override string _UrlPath => "/service/fbs/filesearch";
        #endregion

        #region 公開メソッド

        /// <summary>
        /// ファイル検索を取得する。
        /// </summary>
        /// <param name="injectionModel">共通パラメータモデル。</param>
        /// <param name="queryParams">web APIへ渡すパラメータモデル。</param>
        /// <returns>web APIの実行結果。ファイル検索。</returns>
        public async System.Threading.Tasks.Task<SearchObjectInfoResponseModel> GetAsync(CommonInjectionModel injectionModel, SearchObjectInfoRequestModel queryParams)
        {
            IDictionary<string, string> queryParamsDictionary = queryParams.GetDictionary<QueryStringKeyAttribute>();

            // Null-valued entries are removed so that search fields left unset do not reach
            // SendAsync as query keys.
            foreach (var q in queryParamsDictionary)
            {
                if (q.Value == null)
                {
                    queryParamsDictionary.Remove(q.Key);
                }
            }
               

            // The arguments up to the dictionary are positional, and no cancellation token is
            // passed, so a search cannot be cancelled through this method.
            var response = await SendAsync<SearchObjectInfoResponseModel>(
                                                           HttpMethod.Get
                                                         , null
                                                         , injectionModel
                                                         , queryParamsDictionary
                                                         , timeout: 3600
                                                         );
            return response;
        }

        #endregion
    }
}
