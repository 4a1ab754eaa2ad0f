/*
 * Settable property bag with no logic, holding a connection string, an account id, a root
 * directory path and two status repositories.
 */
using GalmeRen.Service.Repositories;

namespace GalmeRen.Service.Container;

public class BackupSourceForSQLiteContainer
{
    public string ConnectionString { get; set; }

    public string AccountId { get; set; }

    /// <summary>
    /// Can hold the same instance as the current repository, since nothing here keeps the two
    /// apart.
    /// </summary>
    public IAutoBackupStatusesRepository PreviousStatusesRepository { get; set; }

    public IAutoBackupStatusesRepository CurrentStatusesRepository { get; set; }

    public string RootDirectoryFullPath { get; set; }
}
