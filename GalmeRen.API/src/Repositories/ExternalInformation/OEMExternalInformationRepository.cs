/*
 * Supplies a new OEMExternalInformationClient bound to the given protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.ExternalInformation
{
    /// <summary>
    /// OEM外部情報Repositoryクラスです。
    /// </summary>
    public class OEMExternalInformationRepository : IRepository<OEMExternalInformationClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public OEMExternalInformationClient GetClient(InternetProtocolType internetProtocol)
        {
            // A fresh instance per call keeps the enterprise code stored by each client apart from
            // every other client's.
            return new OEMExternalInformationClient(internetProtocol);
        }
    }
}
