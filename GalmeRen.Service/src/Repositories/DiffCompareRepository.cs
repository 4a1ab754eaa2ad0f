/*
 * Keeps a SQLite table of objects uploaded to the server, records for each relative path whether
 * it still exists locally, and reads back the rows that are missing locally for deletion and CSV
 * export. Most methods work through the base class's _InvokeDbOperation helpers with the
 * connection string, one operation per call. The bulk path works differently: RaiseFindBegin opens
 * one shared connection, context and transaction, UpsertbyDivisionUnit adds or updates rows on it
 * and commits in batches, and RaiseFindEnd commits the rest and closes it, so these must be called
 * in that order. ServerUploadedObjectsToAutoBackupStatuses rebuilds the backup status table from
 * these rows.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace GalmeRen.Service.Repositories
{
    public class DiffCompareRepository : SQLiteRepositoryInvokerBase, IDisposable
    {
        /// <summary>
        /// Static, so the lock is shared by every instance of the repository, not only this one.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// Created by RaiseFindBegin with a count of one and disposed by RaiseFindEnd, so it exists
        /// only between those two calls.
        /// </summary>
        private SemaphoreSlim _semaphore;
        internal string _ConnectionString { get; set; }
        /// <summary>
        /// These three members are replaced together whenever a batch is flushed, so a reference
        /// held across a call to UpsertbyDivisionUnit can point to a disposed object.
        /// </summary>
        internal DisposableThreadLocal<SQLiteConnection> _Connection { get; set; }
        internal AutoBackupDbContext _Context { get; set; }
        internal SQLiteTransaction _Transaction { get; set; }
        /// <summary>
        /// Batch size used both for the chunked deletes in Initialize and as the flush threshold in
        /// UpsertbyDivisionUnit.
        /// </summary>
        internal readonly int _sqliteProcessingDivisionUnit = 10000;
        /// <summary>
        /// アップロード差分比較フラグ
        /// </summary>
        public bool IsEnableDiffCompareUpload { get; private set; }
        /// <summary>
        /// 削除差分比較フラグ
        /// </summary>
        public bool IsEnableDiffCompareDelete { get; private set; }
        /// <summary>
        /// Counts calls to UpsertbyDivisionUnit since the last flush, whether each call added a row
        /// or updated one.
        /// </summary>
        private int _addCount = 0;
        /// <summary>
        /// Private, so instances come only from Create; a null connection string fails here rather
        /// than at the first query.
        /// </summary>
        private DiffCompareRepository(string connectionString,
                                      bool isEnableDiffCompareUpload,
                                      bool isEnableDiffCompareDelete) : base()
        {
            if (connectionString == null) throw new ArgumentNullException(nameof(connectionString));
            this._ConnectionString = connectionString;
            this.IsEnableDiffCompareUpload = isEnableDiffCompareUpload;
            this.IsEnableDiffCompareDelete = isEnableDiffCompareDelete;
        }

        public static DiffCompareRepository Create(string connectionString,
                                                   bool isEnableDiffCompareUpload,
                                                   bool isEnableDiffCompareDelete)
        {
            return new DiffCompareRepository(connectionString, isEnableDiffCompareUpload, isEnableDiffCompareDelete);
        }

        /// <summary>
        /// 比較リポジトリを初期化します。
        /// </summary>
        public void Initialize()
        {
            // 初期化する際は、_sqliteProcessingDivisionUnitに定めた件数ずつ削除する
            while (_InvokeDbOperation(this._ConnectionString, context => context.ServerUploadedObjects.Count()) > 0)
            {
                // Each pass removes at most 10000 rows and saves them as one operation; with 25000
                // rows the loop runs three times, and the count check before each pass ends it
                // once the table is empty.
                _InvokeDbOperationWithSave(this._ConnectionString, context =>
                {
                    var entities = context.ServerUploadedObjects.Take(this._sqliteProcessingDivisionUnit).ToList();
                    context.ServerUploadedObjects.RemoveRange(entities);
                });
                GC.Collect();
            }
            GC.Collect();
        }

        /// <summary>
        /// サーバ上に存在するかを返します
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public bool IsExistOnServer(string relativePath)
        {
            // Reads the committed table through a separate operation, so rows still pending in the
            // RaiseFindBegin transaction are not taken into account here.
            return _InvokeDbOperation(this._ConnectionString, context => context.ServerUploadedObjects.Any(x => x.RelativePath == relativePath));
        }

        /// <summary>
        /// ローカルの存在状態情報を更新します。
        /// </summary>
        /// <param name="relativePath">対象のパス</param>
        /// <param name="isExists">ローカルへの存在状態情報</param>
        public void UpdateExistsStatus(string relativePath, bool isExists)
        {
            _InvokeDbOperationWithSave(this._ConnectionString, context =>
            {
                // SingleOrDefault throws if more than one row has the same path, and a path with
                // no row is left as it is, without error.
                var findEntity = context.ServerUploadedObjects.SingleOrDefault(x => x.RelativePath == relativePath);
                if (findEntity != null) findEntity.IsExistsOnLocal = isExists;
            });
        }

        /// <summary>
        /// サーバにアップロードされているファイルの情報をデータベースに登録します（上書き登録）
        /// </summary>
        /// <param name="model"></param>
        public void Upsert(ServerUploadedObjectModel model)
        {
            // The existence check and the write are two separate operations, so the row is looked
            // up again before Copy updates it in place.
            if (this._InvokeDbOperation(this._ConnectionString, context => context.ServerUploadedObjects.Any(x => x.RelativePath == model.RelativePath)))
            {
                this._InvokeDbOperationWithSave(this._ConnectionString, context => context.ServerUploadedObjects.SingleOrDefault(x => x.RelativePath == model.RelativePath).Copy(model));
            }
            else
            {
                this._InvokeDbOperationWithSave(this._ConnectionString, context => context.ServerUploadedObjects.Add(model));
            }
        }

        /// <summary>
        /// 差分比較開始時の定型処理
        /// </summary>
        public void RaiseFindBegin()
        {
            GC.Collect();
            // The factory opens a new connection for each thread that reads Value; the Value calls
            // below open the connection for the calling thread and bind the context and
            // transaction to it.
            _Connection = DisposableThreadLocal.Create(() =>
            {
                var connection = new SQLiteConnection(_ConnectionString);
                connection.Open();
                return connection;
            });
            _Context = new AutoBackupDbContext(_Connection.Value, false);
            _Transaction = _Connection.Value.BeginTransaction();
            _semaphore = new SemaphoreSlim(1,1);
            RamPerformanceMonitorSingleton.Instance.RecordPerformance($"{nameof(DiffCompareRepository)}.{nameof(RaiseFindBegin)}()");
        }

        /// <summary>
        /// サーバにアップロードされているファイルの情報をデータベースに登録します（上書き登録）
        /// </summary>
        /// <param name="model"></param>
        public void UpsertbyDivisionUnit(ServerUploadedObjectModel model)
        {
            // The semaphore is created in RaiseFindBegin, so RaiseFindBegin must run before this
            // method and RaiseFindEnd must not run until every call has returned. Release runs in a
            // finally block, so an exception inside the lock does not block later callers.
            _semaphore.Wait();
            try
            {
            // Interlocked.Increment returns the new value, so the assignment stores the same count
            // that the increment wrote.
            _addCount = Interlocked.Increment(ref _addCount);
            lock (_locker)
            {
                // The existence check goes through a separate operation rather than the shared
                // context, so rows added to _Context in the current batch are covered by the
                // change-tracker check below.
                if (this._InvokeDbOperation(this._ConnectionString, context => context.ServerUploadedObjects.Any(x => x.RelativePath == model.RelativePath)))
                {
                    this._Context.ServerUploadedObjects.SingleOrDefault(x => x.RelativePath == model.RelativePath).Copy(model);
                }
                else
                {
                    // Skips the add when a row with the same path is already waiting as Added in
                    // this batch, so repeated paths within one batch are not inserted twice.
                    if(this._Context.ChangeTracker.Entries<ServerUploadedObjectModel>().Where(e => e.State == EntityState.Added).Select(e => e.Entity).Any(e => e.RelativePath == model.RelativePath) == false)
                        this._Context.ServerUploadedObjects.Add(model);
                }
                // The count exceeds the unit only on the 10001st call since the last reset, so
                // each committed batch covers 10001 calls.
                if (_addCount > this._sqliteProcessingDivisionUnit)
                {
                    // Saving comes before Commit so the pending changes are written inside the
                    // transaction. The connection is then rebuilt in the same way as in
                    // RaiseFindBegin, so later calls continue on a new transaction.
                    this._Context.SaveChanges();
                    this._Transaction.Commit();
                    this._Transaction.Dispose();
                    this._Context.Dispose();
                    this._Connection.Dispose();
                    GC.Collect();
                    _Connection = DisposableThreadLocal.Create(() =>
                    {
                        var connection = new SQLiteConnection(_ConnectionString);
                        connection.Open();
                        return connection;
                    });
                    _Context = new AutoBackupDbContext(_Connection.Value, false);
                    _Transaction = _Connection.Value.BeginTransaction();
                    _addCount = 0; // 0で初期化
                    RamPerformanceMonitorSingleton.Instance.RecordPerformance($"{nameof(DiffCompareRepository)}.{nameof(UpsertbyDivisionUnit)}(): _Context.SaveChanges()実行");
                }
            }
            }
            finally
            {
                _semaphore.Release();
            }
        }
        /// <summary>
        /// 差分比較終了時の定型処理
        /// </summary>
        public void RaiseFindEnd()
        {
            // The semaphore is disposed before the final commit, so a call to UpsertbyDivisionUnit
            // that arrives after this point fails at Wait instead of writing to a closed context.
            _semaphore.Dispose();
            _Context.SaveChanges();
            _Transaction.Commit();
            _Transaction.Dispose();
            _Context.Dispose();
            _Connection.Dispose();
            GC.Collect();
            RamPerformanceMonitorSingleton.Instance.RecordPerformance($"{nameof(DiffCompareRepository)}.{nameof(RaiseFindEnd)}()");
        }
        /// <summary>
        /// 削除処理対象のデータを抽出します
        /// </summary>
        /// <returns>削除処理対象のデータ</returns>
        public IEnumerable<ServerUploadedObjectModel> GetShouldDeleteObjects()
        {
            // The loop stops only when no row is both missing locally and still in the None delete
            // state. The method changes no status, so rows must leave that state between batches;
            // otherwise the same rows are yielded again.
            while (_InvokeDbOperation(
                this._ConnectionString,
                context => context.ServerUploadedObjects.Any(x => x.IsExistsOnLocal == false && x.DeleteStatus == DiffCompareDeleteStatus.None)))
            {
                // 削除対象が無くなるまでループ
                // 一定個数だけ抽出するのはメモリ節約のため
                var shouldDeleteObjects = _InvokeDbOperation(
                    this._ConnectionString,
                    context => context.ServerUploadedObjects
                                      .Where(x => x.IsExistsOnLocal == false && x.DeleteStatus == DiffCompareDeleteStatus.None)
                                      .OrderByDescending(x => x.PathDelimiterCount) // 階層が深いものから先に削除
                                      .Take(100)
                                      .ToList());
                foreach (var o in shouldDeleteObjects)
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Runs a single query when first enumerated and returns at most 100 rows for the given
        /// object id, deepest path first, without paging.
        /// </summary>
        public IEnumerable<ServerUploadedObjectModel> GetServerUploadedObjects(string serverObjectId)
        {
            var shouldDeleteObjects = _InvokeDbOperation(
                this._ConnectionString,
                context => context.ServerUploadedObjects
                                  .Where(x => x.ObjectId == serverObjectId)
                                  .OrderByDescending(x => x.PathDelimiterCount)
                                  .Take(100)
                                  .ToList());
            foreach (var o in shouldDeleteObjects)
            {
                yield return o;
            }
        }

        /// <summary>
        /// Loads every row that is missing locally and marked Deleting in one query, with no batch
        /// limit.
        /// </summary>
        public IEnumerable<ServerUploadedObjectModel> GetCurrentDeletingObjects()
        {
            return _InvokeDbOperation(
                this._ConnectionString,
                context => context.ServerUploadedObjects
                                  .Where(x => x.IsExistsOnLocal == false && x.DeleteStatus == DiffCompareDeleteStatus.Deleting)
                                  .ToList());
        }

        public (int, long) GetProcessedFilesCountAndSize()
        {
            return _InvokeDbOperation(
                this._ConnectionString,
                context =>
                {
                    // Counts rows missing locally whose delete status is past both None and
                    // Deleting. All matching rows are loaded to sum their sizes, and no matches
                    // give (0, 0).
                    var objects = context.ServerUploadedObjects
                                         .Where(x => x.IsExistsOnLocal == false && x.DeleteStatus != DiffCompareDeleteStatus.None && x.DeleteStatus != DiffCompareDeleteStatus.Deleting)
                                         .ToArray();
                    return (objects.Length, objects.Sum(x => x.FileSize));
                });
        }
        /// <summary>
        /// サーバアップロード一覧の情報から自動でバックアップ状態一覧を生成する（バックアップ再開始用）
        /// </summary>
        /// <param name="backupSource"></param>
        /// <param name="serverRootObjectId"></param>
        internal void ServerUploadedObjectsToAutoBackupStatuses(DirectoryInfo backupSource, string serverRootObjectId)
        {
            // Clears every status row first, so the rebuild starts empty.
            this._InvokeDbOperationWithSave(this._ConnectionString, context => context.AutoBackupStatuses.RemoveRange(context.AutoBackupStatuses.Select(x => x).ToArray()));
            var serverUploadedObjects = _InvokeDbOperation(this._ConnectionString, context => context.ServerUploadedObjects.ToArray());
            // The root is the row with an empty relative path; First throws if there is no such
            // row, before any status is added.
            var rootInfo = serverUploadedObjects.First(x => string.IsNullOrEmpty(x.RelativePath));
            this._AddAutoBackupStatuses(backupSource.FullName, serverRootObjectId, rootInfo.FileSize, backupSource.LastWriteTime);
            foreach (var file in serverUploadedObjects.Where(x => !string.IsNullOrEmpty(x.RelativePath)))
            {
                // Relative paths are joined to the parent of the source folder: a source of
                // C:\data\src and a RelativePath of src\a.txt give C:\data\src\a.txt.
                var relativePath = Path.Combine(backupSource.Parent.FullName, file.RelativePath);
                try
                {
                    var fs = new FileInfo(relativePath);
                    if (!fs.Exists)
                    {
                        LogSingleton.Instance.Debug($"ファイルが見つかりません：{relativePath}");
                    }
                    // A status is still added for a missing file, with the placeholder time that
                    // FileInfo reports for a file that does not exist; only exceptions skip a
                    // file.
                    this._AddAutoBackupStatuses(fs.FullName, file.ObjectId, file.FileSize, fs.LastWriteTime);
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Debug($"ファイル読み取りエラー：{relativePath}");
                    LogSingleton.Instance.Debug(e);
                }
            }
        }

        /// <summary>
        /// Each call saves one status row as its own operation, marked Previous and NoDifference
        /// with a new GUID.
        /// </summary>
        private void _AddAutoBackupStatuses(string fullPath, string objectId, long fileSize, DateTime lastUpdated)
        {
            this._InvokeDbOperationWithSave(this._ConnectionString, context => context.AutoBackupStatuses.Add(new AutoBackupStatusModel
            {
                RecordId = Guid.NewGuid(),
                RepositoryType = AutoBackupStatusesRepositoryType.Previous,
                FullPath = fullPath,
                ObjectId = objectId,
                FileSize = fileSize,
                LastUpdatedUnixTime = new DateTimeOffset(lastUpdated).ToUnixTimeSeconds(),
                Status = BackupDetailStatus.NoDifference,
                ErrorStatus = BackupDetailErrorStatus.None,
            }));
        }

        /// <summary>
        /// 削除対象のCSVを書き出します。
        /// </summary>
        /// <param name="accountId">サーバへアップロードしたアカウント（クライアントPCからバックアップを取ると、バックアップ元に削除対象が1件もなくなった時に作成したCSVを削除してしまう。）</param>
        /// <param name="BackupSourceFolderName"></param>
        /// <param name="outputDateTime">CSVの書き出しを開始した時刻</param>
        /// <returns>CSVを書き出したフルパス</returns>
        public string WriteCSV(string accountId, string BackupSourceFolderName, DateTime outputDateTime)
        {
            // All returns true on an empty table, so with no rows, or no row missing locally, no
            // file is written and an empty string is returned.
            if (_InvokeDbOperation(this._ConnectionString, context => context.ServerUploadedObjects.All(x => x.IsExistsOnLocal)))
                return string.Empty;

            var outputDir = Path.Combine(
                CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.DIFF_COMPARE_DELETE_LIST_CSV_FOLDERNAME_SUFFIX, accountId);
            // The file name is built from the folder name and the start time converted by
            // ConvertToJST, inside a folder per company code and account.
            var outputFilePath = FileNameUtil.CombineCsvFileName(outputDir, CoreConstFactory.Const.DIFF_COMPARE_DELETE_LIST_CSV_FILENAME_SUFFIX, BackupSourceFolderName, CommonUtil.ConvertToJST(outputDateTime));

            // ディレクトリがなければ作成
            if (!Directory.Exists(Path.GetDirectoryName(outputFilePath)))
            {
                try
                {
                    DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    throw;
                }
            }
            int oneLoopLimit = 10000;
            
            // The false argument overwrites any existing file at this path instead of appending to
            // it.
            using (var sw = new StreamWriter(outputFilePath, false, Encoding.UTF8))
            {
                var csvHeader = ServerUploadedObjectModel.GenerateCSVHeaderString();
                sw.WriteLine(csvHeader);
                int readCount = 0;
                while (true)
                {
                    var idObjects = _InvokeDbOperation(
                        this._ConnectionString,
                        context => context.ServerUploadedObjects.Where(x => x.IsExistsOnLocal == false).OrderBy(x => x.PathDelimiterCount).Skip(readCount * oneLoopLimit).Take(oneLoopLimit).ToList());
                    readCount++;
                    if (idObjects.Count <= 0) break;
                    // A row still marked Deleting is written with the None status.
                    foreach (var item in idObjects)
                    {
                        // アプリ修正前の配布されたファイルに対応する
                        if (item.DeleteStatus == DiffCompareDeleteStatus.Deleting)
                            item.DeleteStatus = DiffCompareDeleteStatus.None;

                        sw.WriteLine(item.GenerateCSVValueString());
                    }
                }
            }
            return outputFilePath;
        }

        /// <summary>
        /// Releases nothing; the batch connection, context and transaction are closed only by
        /// RaiseFindEnd.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
