using GalmeRen.API.Const;

namespace GalmeRen.API.Utils;

public static class UrlUtil
{
    /// <summary>
    /// Any protocol value outside the five listed throws ArgumentException. A new enum member must
    /// be added here before clients can use it.
    /// </summary>
    public static string GetBaseUrl(InternetProtocolType internetProtocol)
    {
        return internetProtocol switch
        {
            InternetProtocolType.IPv4 => ApiConstFactory.Const.BASE_URL_IPv4,
            InternetProtocolType.IPv6 => ApiConstFactory.Const.BASE_URL_IPv6,
            InternetProtocolType.AiO_Network => ApiConstFactory.Const.BASE_URL_AiO_Network,
            InternetProtocolType.AiO_Internet => ApiConstFactory.Const.BASE_URL_AiO_Internet,
            InternetProtocolType.WestLine => ApiConstFactory.Const.BASE_URL_WestLine,
            _ => throw new ArgumentException(),
        };
    }
}
