/*
 * Holds the history record of one restore run for an account and writes it back to the
 * restore-history repository after each change. AddNewHistory must run first to create the record;
 * each Update method and Save then sets one field and persists the record. All of this runs under
 * a lock on the manager, so callers on several threads see one consistent record.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using System;

namespace GalmeRen.Core.Repositories
{
    public class RestoreHistoryManager
    {
        private readonly RestoreHistoryModelRepository historyRepos;

        /// <summary>
        /// Stays null until AddNewHistory runs; the update methods and Save dereference it, so they
        /// depend on that call having happened first.
        /// </summary>
        private RestoreIndivisualHistoryModel currentHistory;

        /// <summary>
        /// Only Save sets this, and it does so after writing the end time.
        /// </summary>
        private bool finished;

        public RestoreHistoryManager(string accountId)
        {
            this.historyRepos = SettingFileRepositoryFactory.CreateRestoreHistoryListModelRepository(accountId);
            this.currentHistory = null;
            this.finished = false;
        }

        public void AddNewHistory(string targetDir, DateTime beginDateTime, string errCsvFilePath)
        {
            lock (this)
            {
                this.currentHistory = this.historyRepos.AddNewHistory(targetDir, beginDateTime, errCsvFilePath);
            }
        }

        public void Save(DateTime endDateTime)
        {
            lock (this)
            {
                this.currentHistory.EndTime = endDateTime;

                this.Update();


                this.finished = true;
            }
        }

        public bool IsFinished()
        {
            lock (this)
            {
                return this.finished;
            }
        }

        public void UpdateSrcFolder(string srcFolder)
        {
            lock (this)
            {
                this.currentHistory.SrcFolder = srcFolder;
                this.Update();
            }
        }

        public void UpdateTotalFileCount(long totalFileCount)
        {
            lock (this)
            {
                this.currentHistory.TotalFileCount = totalFileCount;
                this.Update();
            }
        }

        public void UpdateResultStatus(RestoreResultStatus resultStatus)
        {
            lock (this)
            {
                // Skips the write when the status is unchanged, which avoids a database round trip
                // for repeated reports of the same status.
                if (this.currentHistory.ResultStatus == resultStatus)
                {
                    return;
                }
                this.currentHistory.ResultStatus = resultStatus;
                this.Update();
            }
        }

        public void UpdateSucceededFileCount(long succeededFileCnt)
        {
            lock (this)
            {
                this.currentHistory.SucceededFileCount = succeededFileCnt;
                this.Update();
            }
        }

        public void UpdateFailedFileCount(long failedFileCount)
        {
            lock (this)
            {
                this.currentHistory.FailedFileCount = failedFileCount;
                this.Update();
            }
        }

        /// <summary>
        /// Persistence failures are swallowed here after the repository has logged them, so the
        /// in-memory record keeps the new value and the restore continues.
        /// </summary>
        private void Update()
        {
            try
            {
                this.historyRepos.Update(this.currentHistory);
            }
            catch (Exception)
            {

            }
        }

        public RestoreIndivisualHistoryModel GetCurrentHistoryInfo()
        {
            lock (this)
            {
                if (this.currentHistory == null) return null;
                // Returns a copy, so callers can read it after the lock is released without racing
                // later updates.
                var result = new RestoreIndivisualHistoryModel();
                result.Copy(this.currentHistory);

                return result;
            }
        }

        public bool HasNotDoneFiles()
        {
            lock (this)
            {
                if (this.currentHistory == null) return true;
                // Counts the remaining files as total minus succeeded minus failed. A total of 10
                // with 7 succeeded and 3 failed gives 0, so this returns false; with no record yet
                // it returns true.
                return this.currentHistory.TotalFileCount - this.currentHistory.SucceededFileCount - this.currentHistory.FailedFileCount != 0;
            }
        }
    }
}
