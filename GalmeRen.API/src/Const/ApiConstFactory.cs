namespace GalmeRen.API.Const
{
    public static class ApiConstFactory
    {
        public static IApiConst Const
        {
            get 
            {
#if PcVPNPRODUCTION
                return new ApiConstPcPROD();

#elif PcVPNSTAGING
                return new ApiConstPcST();
#elif PROVPNPRODUCTION
                return new ApiConstVPNPROD();
#elif PROVPNSTAGING
                return new ApiConstVPNST();
#elif OEMVPNPRODUCTION
                return new ApiConstOEMPROD();
#elif OEMVPNSTAGING
                return new ApiConstOEMST();
#else
                throw new Exception("正しくビルドオプションを指定してください。");
#endif
            }
        }
    }
}
