using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.ExternalInformation;

/// <summary>
/// VersionCheckXMLを取得するクライアントを取得するリポジトリ
/// </summary>
public class VersionCheckXmlRepository : IRepository<VersionCheckXmlClient>
{
    /// <summary>
    /// VersionCheckXMLを取得するクライアントを取得する
    /// </summary>
    /// <param name="internetProtocol">通信プロトコル</param>
    /// <returns>VersionCheckXMLを取得するクライアント</returns>
    public VersionCheckXmlClient GetClient(InternetProtocolType internetProtocol) => new(internetProtocol);
}
