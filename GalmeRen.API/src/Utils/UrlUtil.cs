/*
 * Maps the protocol type to its base URL from the active constants, unless the
 * GALMEREN_API_BASE_URL environment variable is non-blank, in which case that value is used for
 * every type.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Utils;

public static class UrlUtil
{
    public static string GetBaseUrl(InternetProtocolType internetProtocol)
    {
        // An unlisted protocol value throws ArgumentException even when the override is set, since
        // the mapping runs first.
        string baseUrl = internetProtocol switch
        {
            InternetProtocolType.IPv4 => ApiConstFactory.Const.BASE_URL_IPv4,
            InternetProtocolType.IPv6 => ApiConstFactory.Const.BASE_URL_IPv6,
            InternetProtocolType.AiO_Network => ApiConstFactory.Const.BASE_URL_AiO_Network,
            InternetProtocolType.AiO_Internet => ApiConstFactory.Const.BASE_URL_AiO_Internet,
            InternetProtocolType.WestLine => ApiConstFactory.Const.BASE_URL_WestLine,
            _ => throw new ArgumentException(),
        };
        // 設定 GALMEREN_API_BASE_URL があれば、エディションの接続先に代えてその URL に接続する（この端末上のサーバーなど）
        string? overrideUrl = Environment.GetEnvironmentVariable("GALMEREN_API_BASE_URL");
        return string.IsNullOrWhiteSpace(overrideUrl) ? baseUrl : overrideUrl;
    }
}
