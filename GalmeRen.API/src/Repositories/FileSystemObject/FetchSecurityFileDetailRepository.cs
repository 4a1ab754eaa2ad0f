/*
 * Creates FetchSecurityFileDetailClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 ファイル詳細取得Repositoryクラスです。
    /// </summary>
    public class FetchSecurityFileDetailRepository : IRepository<FetchSecurityFileDetailClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchSecurityFileDetailClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each call returns a distinct client, so the file id written by one GetAsync call
            // stays with that client alone.
            return new FetchSecurityFileDetailClient(internetProtocol);
        }
    }
}
