/*
 * Builds FetchSecurityFolderRestoreListClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心おまかせバックアップ 復元フォルダー一覧取得Repositoryクラスです。
    /// </summary>
    public class FetchSecurityFolderRestoreListRepository : IRepository<FetchSecurityFolderRestoreListClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchSecurityFolderRestoreListClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each call yields its own client, so the file id that one client stores is never read
            // by a request sent through another.
            return new FetchSecurityFolderRestoreListClient(internetProtocol);
        }
    }
}
