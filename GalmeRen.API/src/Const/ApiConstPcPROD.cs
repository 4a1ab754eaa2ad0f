/*
 * Supplies the PC production values of IApiConst, which allow IPv4 only. BASE_URL_IPv4 is the one
 * URL getter that returns a value, and the IPv6 getter and the three other connection getters
 * throw IllegalInternetProtocolException. COMPANY_ID, SERVICE_ID and USER_AGENT return values.
 */
using GalmeRen.Exceptions;
using System.Reflection;

namespace GalmeRen.API.Const
{
    internal class ApiConstPcPROD: IApiConst
    {
        public string BASE_URL_IPv4
        {
            get
            {
                return "https://www.service-v4.example";
            }
        }

        public string BASE_URL_IPv6 
        {
            get
            {
                // Unlike the OEM and Pro classes, this class refuses IPv6, so a PC build that
                // selects IPv6 fails at the moment this property is read.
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
                // The version part comes from the assembly containing this class and is read again
                // on every access.
                return $"azk-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (CALTEVEX east; Windows {Environment.OSVersion})";
            }
        }
    }
}
