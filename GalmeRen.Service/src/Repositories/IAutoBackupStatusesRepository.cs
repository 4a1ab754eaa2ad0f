/*
 * Declares a disposable contract for auto-backup status records (AutoBackupStatusModel) that keeps
 * a previous set and a new set, whose file names and base directory are exposed as properties.
 * Callers load either set, query counts, file sizes and status summaries, look up or upsert
 * records, save the new set or update the previous one, and can write the statuses to a CSV file,
 * getting a string back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;

namespace GalmeRen.Service.Repositories
{
    public interface IAutoBackupStatusesRepository : IDisposable
    {
        #region プロパティ
        public string _LocalFileBaseDirPath { get; }
        public string _PreviousFileName { get; }
        public string _NewFileName { get; }
        #endregion プロパティ

        #region メソッド
        public IEnumerable<AutoBackupStatusModel> GetBackupStatuses();

        public long GetAllObjectCount();
        public long GetAllObjectFileSize();
        public long GetUploadObjectFileSize();
        public BackupDetailStatus GetStatusSummary();
        public BackupDetailErrorStatus GetErrorStatusSummary();
        public long GetCompletedCount();
        public long GetNoDifferenceCount();
        public long GetErrorCount();
        /// <summary>
        /// The overload that takes a BackupDetailErrorStatus narrows the count to that one error
        /// status, while the parameterless overload applies no filter.
        /// </summary>
        public long GetErrorCount(BackupDetailErrorStatus errorStatus);
        public long GetNotExecutedCount();

        public AutoBackupStatusModel Find(Func<AutoBackupStatusModel, bool> func);
        public bool HasFullPath(string path);
        /// <summary>
        /// Both cross-repository methods take the other repository as an argument with a
        /// CancellationToken, so the caller holds both instances and can cancel the pass.
        /// </summary>
        public void MergeCancelledAutoBackupStatus(IAutoBackupStatusesRepository previous, CancellationToken cancellationToken);
        public void TraceCompleteOrPreviousToCurrent(IAutoBackupStatusesRepository current, CancellationToken cancellationToken);
        public void LoadPrevious();
        public void LoadNew();
        public void ClearAll();

        public void SaveNew();
        public void UpdatePrevious();
        /// <summary>
        /// repositoryType defaults to Current here and in UpdateUntreatedToDesignatedStatus, so
        /// callers that omit it act on the current set.
        /// </summary>
        public void Upsert(AutoBackupStatusModel model, AutoBackupStatusesRepositoryType repositoryType = AutoBackupStatusesRepositoryType.Current);
        public void UpsertAndSaveNew(AutoBackupStatusModel model);
        public string WriteCSV(string accountId, string BackupSourceFolderName, DateTime outputDateTime);

        public int UpdateUntreatedToIncomplete();
        public void UpdateUntreatedToDesignatedStatus(BackupDetailStatus status, BackupDetailErrorStatus errorStatus, AutoBackupStatusesRepositoryType repositoryType = AutoBackupStatusesRepositoryType.Current);
        #endregion メソッド
    }
}
