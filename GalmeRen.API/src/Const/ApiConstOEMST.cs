/*
 * Supplies the OEM staging values of IApiConst in the same shape as the OEM production class.
 * IPv4, IPv6, the identifiers and the user agent return values, and the three other URL getters
 * throw IllegalInternetProtocolException.
 */
using GalmeRen.Exceptions;
using System.Reflection;

namespace GalmeRen.API.Const
{
    public class ApiConstOEMST: IApiConst
    {
        public string BASE_URL_IPv4
        {
            get
            {
                // Only this IPv4 host differs from the OEM production class. The IPv6 host,
                // identifiers and user agent are identical, so IPv6 requests in a staging build
                // reach the same host as production.
                return "https://www.partner-stg.example";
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
                // Built on each read from the version of the assembly containing this class and
                // the current OS version.
                return $"azk-oem_pro-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (CALTEVEX east; Windows {Environment.OSVersion})";
            }
        }
    }
}
