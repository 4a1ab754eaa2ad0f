/*
 * Supplies the OEM production values of IApiConst: separate IPv4 and IPv6 base URLs, company and
 * service identifiers, and a user-agent string. The three other connection kinds are refused,
 * because their getters throw IllegalInternetProtocolException instead of returning a URL. Every
 * getter builds its value on each read, so nothing is cached.
 */
using GalmeRen.Exceptions;
using System.Reflection;

namespace GalmeRen.API.Const
{
    internal class ApiConstOEMPROD: IApiConst
    {
        public string BASE_URL_IPv4
        {
            get
            {
                return "https://www.partner-v4.example";
            }
        }

        public string BASE_URL_IPv6 
        {
            get
            {
                return "https://www.partner-v6.example";
            }
        }

        public string BASE_URL_AiO_Network
        {
            get
            {
                // This getter throws instead of returning a URL, so in an OEM build any caller
                // that reads it must catch IllegalInternetProtocolException or avoid reading it.
                throw new IllegalInternetProtocolException("OEM版でまるらくオフィス接続は許容されていません。");
            }
        }

        public string BASE_URL_AiO_Internet
        {
            get
            {
                throw new IllegalInternetProtocolException("OEM版でインターネット利用接続は許容されていません。");
            }
        }

        public string BASE_URL_WestLine
        {
            get 
            {
                throw new IllegalInternetProtocolException("OEM版で回線認証(西エリア)接続は許容されていません。");
            }
        }

        public string COMPANY_ID
        {
            get 
            {
                return "fbs-0052";
            }
        }

        public string SERVICE_ID
        {
            get
            {
                return "YOUR_OEM_SERVICE_ID";
            }
        }

        public string USER_AGENT
        {
            get
            {
                // The version here is that of the assembly holding this class, and
                // Environment.OSVersion is formatted into the string again on every read.
                return $"azk-oem_pro-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (CALTEVEX east; Windows {Environment.OSVersion})";
            }
        }
    }
}
