/*
 * Supplies the PC staging values of IApiConst. It mirrors the PC production class except for the
 * IPv4 host, so only BASE_URL_IPv4 returns a URL and the four other URL getters throw
 * IllegalInternetProtocolException.
 */
using GalmeRen.Exceptions;
using System.Reflection;

namespace GalmeRen.API.Const
{
    public class ApiConstPcST: IApiConst
    {
        public string BASE_URL_IPv4
        {
            get
            {
                return "https://www.service-stg.example";
            }
        }

        public string BASE_URL_IPv6
        {
            get
            {
                // Reading this property throws, so callers in PC builds must use IPv4 or handle
                // IllegalInternetProtocolException.
                throw new IllegalInternetProtocolException("PC版でIPv6接続は許容されていません。");
            }
        }

        public string BASE_URL_AiO_Network
        {
            get
            {
                throw new IllegalInternetProtocolException("PC版でまるらくオフィス接続は許容されていません。");
            }
        }

        public string BASE_URL_AiO_Internet
        {
            get
            {
                throw new IllegalInternetProtocolException("PC版でインターネット利用接続は許容されていません。");
            }
        }

        public string BASE_URL_WestLine
        {
            get
            {
                throw new IllegalInternetProtocolException("PC版で回線認証(西エリア)接続は許容されていません。");
            }
        }

        public string COMPANY_ID
        {
            get
            {
                // This is the same company identifier as in the PC production class. Of the values
                // that are returned, only the IPv4 host tells the two classes apart.
                return "fbs-pc";
            }
        }

        public string SERVICE_ID
        {
            get
            {
                return "YOUR_PC_SERVICE_ID";
            }
        }

        public string USER_AGENT
        {
            get
            {
                return $"azk-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (CALTEVEX east; Windows {Environment.OSVersion})";
            }
        }
    }
}
