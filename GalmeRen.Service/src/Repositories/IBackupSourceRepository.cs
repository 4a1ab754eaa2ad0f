/*
 * Declares a disposable store for the file system objects of a backup source: callers add objects
 * or delete them by full path, read totals such as object count and total file size, fetch objects
 * for upload, folder listing or parent lookup, update single objects, and can set a designated
 * status on untreated entries or clear everything.
 */
using System;
using System.Collections.Generic;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;

namespace GalmeRen.Service.Repositories
{
    public interface IBackupSourceRepository : IDisposable
    {
        #region プロパティ
        public int cursorFileCount { get; }
        public int cursorFolderCount { get; }
        public long ObjectCount { get; }
        public long ObjectCountWithoutRootFolder { get; }
        public long TotalFileSize { get; }
        public bool HasCanceledStatus { get; }
        /// <summary>
        /// DiffCompareRepository is the only settable property here; the others are read-only
        /// counts and flags.
        /// </summary>
        public DiffCompareRepository DiffCompareRepository { set; get; }
        #endregion プロパティ

        #region 公開メソッド
        public void Add(BackupFileSystemObjectModel model);
        public void Delete(string fullPath);
        public void RaiseFindBegin();
        public void RaiseFindEnd();

        /// <summary>
        /// isRetry has no default, so each caller states whether this is a retry;
        /// hasCommunicationError defaults to BackupHistoryErrorStatus.None.
        /// </summary>
        public IEnumerable<BackupFileSystemObjectModel> GetUploadSourceObjects(bool isRetry, BackupHistoryErrorStatus hasCommunicationError = BackupHistoryErrorStatus.None);
        public IEnumerable<BackupFileSystemObjectModel> GetAllFolders();
        public string GetRootFolderPath();
        public IEnumerable<BackupFileSystemObjectModel> GetAllObjects();
        public BackupFileSystemObjectModel GetParentObject(string path);

        public void UpdateObject(BackupFileSystemObjectModel model);

        public void UpdateUntreatedToDesignatedStatusBks(BackupDetailStatus status, BackupDetailErrorStatus errorStatus);

        public void ClearAll();
        #endregion 公開メソッド
    }
}
