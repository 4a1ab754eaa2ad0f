/*
 * Backup schedule choice: every day (0) or on chosen weekdays (1).
 */
namespace GalmeRen.Core.Const;

public enum AutoBackupTiming
{
    Daily,
    SpecifyTheDayOfWeek
}
