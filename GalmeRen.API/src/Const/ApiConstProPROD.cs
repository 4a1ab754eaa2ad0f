/*
 * Supplies the Pro production values of IApiConst. All five URL getters return a host and none
 * throws, so no exception type is referenced here.
 */
using System.Reflection;

namespace GalmeRen.API.Const
{
    internal class ApiConstProPROD: IApiConst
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
                // Returns the same host as BASE_URL_IPv4, so the internet-use connection and the
                // plain IPv4 connection share one endpoint.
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
                // Differs from the PC agent only by its prefix. The version is read from the
                // assembly containing this class.
                return $"azk-pro-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (CALTEVEX east; Windows {Environment.OSVersion})";
            }
        }
    }
}
