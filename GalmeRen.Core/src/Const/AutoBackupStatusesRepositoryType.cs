/*
 * Selects the previous (0) or current (1) status store; Current's Description reads New.
 */
using System.ComponentModel;

namespace GalmeRen.Core.Const;
public enum AutoBackupStatusesRepositoryType
{
    [Description("Previous")]
    Previous = 0,

    [Description("New")]
    Current = 1
}
