/*
 * Supplies the Pro staging values of IApiConst. Every URL getter returns a host and none throws.
 */
using System.Reflection;

namespace GalmeRen.API.Const
{
    public class ApiConstProST: IApiConst
    {
        public string BASE_URL_IPv4
        {
            get
            {
                // Only this IPv4 host differs from the Pro production class. The IPv6,
                // office-network, internet-use and west-line hosts are the same as in production.
                return "https://www.service-stg.example";
            }
        }

        public string BASE_URL_IPv6
        {
            get
            {
                return "https://www.service-v6.example";
            }
        }

        public string BASE_URL_AiO_Network
        {
            get
            {
                return "https://www.office-net.example";
            }
        }

        public string BASE_URL_AiO_Internet
        {
            get
            {
                // This host equals BASE_URL_IPv4 of the Pro production class, not the staging
                // BASE_URL_IPv4 above.
                return "https://www.service-v4.example";
            }
        }

        public string BASE_URL_WestLine
        {
            get
            {
                return "https://www.line-auth.example";
            }
        }

        public string COMPANY_ID
        {
            get
            {
                return "fbs-pc-pro";
            }
        }

        public string SERVICE_ID
        {
            get
            {
                return "YOUR_PRO_SERVICE_ID";
            }
        }

        public string USER_AGENT
        {
            get
            {
                return $"azk-pro-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (CALTEVEX east; Windows {Environment.OSVersion})";
            }
        }
    }
}
