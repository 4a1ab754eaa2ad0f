using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// ログアウトクライアントを取得するリポジトリ
/// </summary>
public class LogoutRepository : IRepository<LogoutClient>
{
    /// <summary>
    /// ログアウトクライアントを取得する
    /// </summary>
    /// <param name="internetProtocol">通信プロトコル</param>
    /// <returns>ログアウトクライアント</returns>
    public LogoutClient GetClient(InternetProtocolType internetProtocol) => new(internetProtocol);
}
