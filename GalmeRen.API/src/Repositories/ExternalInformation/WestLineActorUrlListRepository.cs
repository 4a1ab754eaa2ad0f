using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.ExternalInformation;

/// <summary>
/// XPORT/FileXPORTURLリストを取得するクライアントを取得するリポジトリ
/// </summary>
public class WestLineActorUrlListRepository : IRepository<WestLineActorUrlListRepositoryClient>
{
    /// <summary>
    /// XPORT/FileXPORTURLリストを取得するクライアントを取得する
    /// </summary>
    /// <param name="internetProtocol">通信プロトコル</param>
    /// <returns>XPORT/FileXPORTURLリストを取得するクライアント</returns>
    public WestLineActorUrlListRepositoryClient GetClient(InternetProtocolType internetProtocol) => new(internetProtocol);
}
