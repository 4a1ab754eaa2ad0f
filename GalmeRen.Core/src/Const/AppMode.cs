/*
 * Application modes; PC, VPN and OEM follow PRO as 1, 2 and 3.
 */
namespace GalmeRen.Core.Const
{
    public enum AppMode : int
    {
        PRO = 0,
        PC,
        VPN,
        OEM,
    }
}
