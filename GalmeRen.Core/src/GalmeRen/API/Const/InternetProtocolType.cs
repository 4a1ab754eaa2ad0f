namespace GalmeRen.API.Const
{
    /// <summary>
    /// インターネットプロトコルの値。
    /// </summary>
    public enum InternetProtocolType
    {
        /// <summary>
        /// IPv4
        /// </summary>
        IPv4,
        /// <summary>
        /// IPv6
        /// </summary>
        IPv6,
    }
}
