using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// ログインセッションチェッククライアントを取得するリポジトリ
/// </summary>
public class LoginSessionCheckRepository : IRepository<LoginSessionCheckClient>
{
    /// <summary>
    /// ログインセッションチェッククライアントを取得する
    /// </summary>
    /// <param name="internetProtocol">通信プロトコル</param>
    /// <returns>ログインセッションチェッククライアント</returns>
    public LoginSessionCheckClient GetClient(InternetProtocolType internetProtocol) => new(internetProtocol);
}
