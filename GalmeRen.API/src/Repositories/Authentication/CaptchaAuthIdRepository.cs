using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.Authentication;

/// <summary>
/// 画像認証IDクライアントを生成するインスタンス
/// </summary>
/// <seealso cref="GalmeRen.API.Repositories.IRepository{GalmeRen.API.Repositories.Authentication.CaptchaAuthIdClient}" />
public class CaptchaAuthIdRepository : IRepository<CaptchaAuthIdClient>
{
    /// <summary>
    /// 認証IDを取得するクライアントを取得する
    /// </summary>
    /// <param name="internetProtocol">プロトコル</param>
    /// <returns>CaptchaAuthIdサーバAPIクライアント</returns>
    public CaptchaAuthIdClient GetClient(InternetProtocolType internetProtocol) => new(internetProtocol);
}
