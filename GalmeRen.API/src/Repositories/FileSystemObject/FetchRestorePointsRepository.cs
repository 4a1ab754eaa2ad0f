/*
 * Builds FetchRestorePointsClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 安心おまかせバックアップ 復元世代一覧取得Repositoryクラスです。
    /// </summary>
    public class FetchRestorePointsRepository : IRepository<FetchRestorePointsClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchRestorePointsClient GetClient(InternetProtocolType internetProtocol)
        {
            // A new client per call keeps the file id stored by one client's GetAsync from being
            // read by another client.
            return new FetchRestorePointsClient(internetProtocol);
        }
    }
}
