/*
 * Returns a new OEMStoragePlanRepositoryClient for the requested protocol type.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.ExternalInformation
{
    /// <summary>
    /// OEM容量プランRepositoryクラスです。
    /// </summary>
    public class OEMStoragePlanRepository : IRepository<OEMStoragePlanRepositoryClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public OEMStoragePlanRepositoryClient GetClient(InternetProtocolType internetProtocol)
        {
            // The protocol type is passed straight to the client constructor, and no instance is
            // cached or reused between calls.
            return new OEMStoragePlanRepositoryClient(internetProtocol);
        }
    }
}
