/*
 * Builds FetchSecurityFolderRestorePointsClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 復元世代一覧取得Repositoryクラスです。
    /// </summary>
    public class FetchSecurityFolderRestorePointsRepository : IRepository<FetchSecurityFolderRestorePointsClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchSecurityFolderRestorePointsClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each call yields a separate client, so a file id stored by one restore point request
            // does not leak into another client.
            return new FetchSecurityFolderRestorePointsClient(internetProtocol);
        }
    }
}
