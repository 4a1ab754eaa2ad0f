/*
 * Creates FetchPreviewImageClient instances for a protocol type.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Net.Http;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// プレビュー画像リポジトリクラスです。
    /// </summary>
    public class FetchPreviewImageRepository : IRepository<FetchPreviewImageClient>
    {
        /// <summary>
        /// web APIを呼び出すクライアントのインスタンスを生成します。
        /// </summary>
        /// <param name="internetProtocol">JSON/XMLフォーマット種別</param>
        /// <returns>web APIを呼び出すクライアントのインスタンス。</returns>
        public FetchPreviewImageClient GetClient(InternetProtocolType internetProtocol)
        {
            // A new client per call means the file id stored during one download does not carry
            // over to another client.
            return new FetchPreviewImageClient(internetProtocol);
        }
    }
}
