/*
 * Holds settings with no logic or checks: a connection string, account and backup identifiers, a
 * source folder path and a repository type.
 */
using GalmeRen.Core.Const;

namespace GalmeRen.Service.Container;

public class AutoBackupStatusesForSQLiteContainer
{
    public string ConnectionString { get; set; }

    public string AccountId { get; set; }

    public string ClientAutoBackupId { get; set; }

    public string BackupSourceFolderFullPath { get; set; }

    /// <summary>
    /// Stays at the enum's zero value until it is set.
    /// </summary>
    public AutoBackupStatusesRepositoryType RepositoryType { get; set; }
}
