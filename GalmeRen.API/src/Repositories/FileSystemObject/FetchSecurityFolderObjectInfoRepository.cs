/*
 * Creates FetchSecurityFolderObjectsClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心復元 フォルダー内オブジェクト一覧取得Repositoryクラスです。
    /// </summary>
    public class FetchSecurityFolderObjectInfoRepository : IRepository<FetchSecurityFolderObjectsClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchSecurityFolderObjectsClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each new client begins with isFirstRequest set, so its first folder listing is sent
            // with the longer 3600 timeout.
            return new FetchSecurityFolderObjectsClient(internetProtocol);
        }
    }
}
