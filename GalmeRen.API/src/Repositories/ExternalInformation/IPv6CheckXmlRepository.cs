/*
 * Creates IPv6CheckXmlClient instances for a given protocol type.
 */
using GalmeRen.API.Const;
using System.Net.Http;

namespace GalmeRen.API.Repositories.ExternalInformation
{
    /// <summary>
    /// IPv6CheckXml取得Repositoryクラスです。
    /// </summary>
    public class IPv6CheckXmlRepository : IRepository<IPv6CheckXmlClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public IPv6CheckXmlClient GetClient(InternetProtocolType internetProtocol)
        {
            // Each call returns a new client, so a folder name stored by an earlier client is not
            // reused by a later one.
            return new IPv6CheckXmlClient(internetProtocol);
        }
    }
}
