/*
 * Carries a block-size limit and a repository of previous statuses as settable properties, with no
 * logic.
 */
using GalmeRen.Service.Repositories;

namespace GalmeRen.Service.Container;

public class BackupSourceForMessagePackContainer
{
    /// <summary>
    /// Stays zero until set, and nothing here checks that it is positive.
    /// </summary>
    public int MaxFileSystemObjectBlockSize { get; set; }
    public IAutoBackupStatusesRepository PreviousStatusesRepository { get; set; }
}
