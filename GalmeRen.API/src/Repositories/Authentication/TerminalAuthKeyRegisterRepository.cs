using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// 端末認証キー登録クライアントを取得するリポジトリ
/// </summary>
public class TerminalAuthKeyRegisterRepository : IRepository<TerminalAuthKeyRegisterClient>
{
    /// <summary>
    /// 端末認証キー登録クライアントを取得する
    /// </summary>
    /// <param name="internetProtocol">通信プロトコル</param>
    /// <returns>端末認証キー登録クライアント</returns>
    public TerminalAuthKeyRegisterClient GetClient(InternetProtocolType internetProtocol) => new(internetProtocol);
}
