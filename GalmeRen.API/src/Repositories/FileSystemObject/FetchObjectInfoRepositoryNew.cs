/*
 * Produces FetchObjectsClientNew instances for a protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// object情報Repositoryクラスです。
    /// </summary>
    public class FetchObjectInfoRepositoryNew : IRepository<FetchObjectsClientNew>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchObjectsClientNew GetClient(InternetProtocolType internetProtocol)
        {
            // A new client per call keeps the object id stored by one GetAsync call apart from the
            // ids held by other clients.
            return new FetchObjectsClientNew(internetProtocol);
        }
    }
}
