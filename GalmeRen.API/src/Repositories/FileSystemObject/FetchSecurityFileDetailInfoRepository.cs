/*
 * Creates FetchSecurityFileDetailInfoClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 ファイル詳細（プレビュー画像なし）Repositoryクラスです。
    /// </summary>
    public class FetchSecurityFileDetailInfoRepository : IRepository<FetchSecurityFileDetailInfoClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchSecurityFileDetailInfoClient GetClient(InternetProtocolType internetProtocol)
        {
            // A new client per call ensures that the object id one client stores is not picked up
            // by a request made through another client.
            return new FetchSecurityFileDetailInfoClient(internetProtocol);
        }
    }
}
