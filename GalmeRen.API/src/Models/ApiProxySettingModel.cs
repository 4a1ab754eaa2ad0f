/*
 * Builds an HttpClientHandler whose proxy behaviour follows ProxyUseType. The address, port and
 * credentials are used only in the manual case. Each call returns a new handler, and the caller
 * owns its disposal.
 */
using GalmeRen.API.Const;
using System.Net;
using System.Net.Http;

namespace GalmeRen.API.Models;

/// <summary>
/// APIのプロキシ設定モデル
/// </summary>
/// <param name="ProxyUseType">プロキシサーバ利用種別</param>
/// <param name="ProxyAddress">プロキシサーバアドレス</param>
/// <param name="ProxyPort">プロキシサーバポート</param>
/// <param name="ProxyUserName">プロキシサーバユーザID</param>
/// <param name="ProxyPassword">プロキシサーバパスワード</param>
public record ApiProxySettingModel(ProxyUseType ProxyUseType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword)
{
    /// <summary>
    /// HttpClientHandlerを作成する
    /// </summary>
    /// <returns>HttpClientHandler</returns>
    public HttpClientHandler CreateHttpClientHandler()
    {
        var httpClientHandler = new HttpClientHandler();

        switch (ProxyUseType)
        {
            case ProxyUseType.NotUse:
                // Turns proxying off, so requests go straight to the server.
                httpClientHandler.UseProxy = false;
                break;
            case ProxyUseType.AutomaticallyDetection:
                // Proxy is left unset, so the handler falls back to the system default proxy.
                httpClientHandler.UseProxy = true;
                break;
            case ProxyUseType.ManuallyInput:
                httpClientHandler.Proxy = new WebProxy(ProxyAddress, ProxyPort);
                httpClientHandler.Proxy.Credentials = new NetworkCredential(ProxyUserName, ProxyPassword);
                httpClientHandler.UseProxy = true;
                break;
            // Any other value leaves the handler with its default settings.
            default:
                break;
        }

        return httpClientHandler;
    }
}
