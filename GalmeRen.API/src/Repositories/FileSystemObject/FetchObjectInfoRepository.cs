/*
 * Produces FetchObjectsClient instances for a protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// object情報Repositoryクラスです。
    /// </summary>
    public class FetchObjectInfoRepository : IRepository<FetchObjectsClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchObjectsClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each new client starts with isFirstRequest set, so the first request of every client
            // obtained here is sent with the longer 3600 timeout.
            return new FetchObjectsClient(internetProtocol);
        }
    }
}
