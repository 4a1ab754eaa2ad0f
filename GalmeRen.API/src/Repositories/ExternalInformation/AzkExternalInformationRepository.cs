/*
 * Hands out a fresh AzkExternalInformationClient for the given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.ExternalInformation
{
    /// <summary>
    /// azkExternalInformationリポジトリクラスです。
    /// </summary>
    public class AzkExternalInformationRepository : IRepository<AzkExternalInformationClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public AzkExternalInformationClient GetClient(InternetProtocolType internetProtocol)
        {
            // A new instance per call means the tool code stored by one client is never seen by
            // another, and the protocol type goes straight to the constructor.
            return new AzkExternalInformationClient(internetProtocol);
        }
    }
}
