/*
 * How an automatic backup starts: Timer is 0, Manual is 1.
 */
namespace GalmeRen.Core.Const;

public enum AutoBackupExecMode
{
    Timer,
    Manual,
}
