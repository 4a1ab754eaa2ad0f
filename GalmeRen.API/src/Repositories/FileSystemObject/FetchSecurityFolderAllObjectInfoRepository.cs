/*
 * Creates FetchSecurityFolderAllObjectsClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 配下オブジェクト一覧取得Repositoryクラスです。
    /// </summary>
    public class FetchSecurityFolderAllObjectInfoRepository : IRepository<FetchSecurityFolderAllObjectsClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchSecurityFolderAllObjectsClient GetClient(InternetProtocolType internetProtocol)
        {
            // A new client per call means an object id stored by one listing request is not reused
            // by a client obtained later from here.
            return new FetchSecurityFolderAllObjectsClient(internetProtocol);
        }
    }
}
