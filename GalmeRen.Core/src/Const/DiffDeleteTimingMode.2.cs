/*
 * When differences are deleted: with each automatic backup (0) or monthly (1).
 */
namespace GalmeRen.Core.Const
{
    public enum DiffDeleteTimingMode
    {
        AutoBackup = 0,
        Monthly
    }
}
