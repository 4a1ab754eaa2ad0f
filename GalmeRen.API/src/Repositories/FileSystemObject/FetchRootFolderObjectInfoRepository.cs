/*
 * Creates FetchRootFolderObjectsClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心おまかせバックアップ ルートフォルダー一覧取得Repositoryクラスです。
    /// </summary>
    public class FetchRootFolderObjectInfoRepository : IRepository<FetchRootFolderObjectsClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchRootFolderObjectsClient GetClient(InternetProtocolType internetProtocol)
        {
            // FetchRootFolderObjectsClient holds no per-call state, yet this still returns a new
            // instance on each call rather than sharing one.
            return new FetchRootFolderObjectsClient(internetProtocol);
        }
    }
}
