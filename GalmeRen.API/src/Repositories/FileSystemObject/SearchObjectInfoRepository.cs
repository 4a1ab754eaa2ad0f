using GalmeRen.API.Const;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 ファイル検索Repositoryクラスです。
    /// </summary>
    public class SearchObjectInfoRepository : IRepository<SearchObjectClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public SearchObjectClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each call returns a new client.
            return new SearchObjectClient(internetProtocol);
        }
    }
}
