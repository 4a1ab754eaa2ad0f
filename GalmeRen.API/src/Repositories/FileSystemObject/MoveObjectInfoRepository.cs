/*
 * Creates MoveObjectClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// MoveObjectInfoClient情報Repositoryクラスです。
    /// </summary>
    public class MoveObjectInfoRepository : IRepository<MoveObjectClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public MoveObjectClient GetClient(InternetProtocolType internetProtocol)
        {
            // A new client per call keeps the object id stored by one move separate from any other
            // client's move.
            return new MoveObjectClient(internetProtocol);
        }
    }
}
