/*
 * Keeps per-file backup status rows in one SQLite table, reached through AutoBackupDbContext, and
 * tags each row as Current or Previous so the running snapshot and the last finished snapshot
 * share the table. Most read methods filter by this instance's _RepositoryType, and many leave out
 * the row whose FullPath is the backup source folder itself, before they count, sum or summarize
 * statuses. The bulk methods take one process-wide lock and work through the table in batches of
 * _sqliteProcessingDivisionUnit rows, and they touch Current and Previous by name whatever this
 * instance's type is. TraceCompleteOrPreviousToCurrent seeds Current from finished Previous rows,
 * Upsert records single results, UpdatePrevious replaces Previous with Current, and WriteCSV
 * exports rows that carry an error status; nothing in the class forces these calls into that
 * order.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using GalmeRen.Service.Container;
using System.CodeDom;
using System.Text;
using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using GalmeRen.Core.Utils;

namespace GalmeRen.Service.Repositories
{
    /// <summary>
    /// Holds only a connection string and filter values, so several instances can point at the same
    /// table and differ only in _RepositoryType.
    /// </summary>
    public class AutoBackupStatusesBySQLiteRepository : SQLiteRepositoryInvokerBase, IAutoBackupStatusesRepository, IDisposable
    {
        #region fields
        /// <summary>
        /// Every query and every batch connection in this class opens with this string.
        /// </summary>
        internal string _ConnectionString { get; set; }
        /// <summary>
        /// Static, so every instance in the process shares it: bulk rewrites on a Current-typed and
        /// a Previous-typed repository never overlap. Upsert and the read methods do not take it.
        /// </summary>
        private static object _locker = new object();
        #endregion

        #region properties
        /// <summary>
        /// Set when the object is built and not used by any query here; WriteCSV takes its account
        /// id as a parameter instead.
        /// </summary>
        public string AccountId { get; internal set; }
        /// <summary>
        /// Set when the object is built; no query in this class reads it.
        /// </summary>
        public string ClientAutoBackupId { get; internal set; }
        /// <summary>
        /// Compared with FullPath to leave the source folder's own row out of counts, error queries
        /// and the CSV export.
        /// </summary>
        public string BackupSourceFolderFullPath { get; internal set; }
        /// <summary>
        /// Reading this property or the two below always throws NotImplementedException.
        /// </summary>
        [Obsolete]
        public string _LocalFileBaseDirPath { get => throw new NotImplementedException(); }
        [Obsolete]
        public string _PreviousFileName { get => throw new NotImplementedException(); }
        [Obsolete]
        public string _NewFileName { get => throw new NotImplementedException(); }
        /// <summary>
        /// Row partition used by the filtered reads, ClearAll, WriteCSV and
        /// UpdateUntreatedToIncomplete.
        /// </summary>
        internal AutoBackupStatusesRepositoryType _RepositoryType { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Internal, so code outside the assembly builds instances through Create.
        /// </summary>
        internal AutoBackupStatusesBySQLiteRepository(
            string connectionString, string accountId, string clientAutoBackupId,
            string backupSourceFolderFullPath, AutoBackupStatusesRepositoryType repositoryType)
        {
            this._ConnectionString = connectionString;
            this.AccountId = accountId;
            this.ClientAutoBackupId = clientAutoBackupId;
            this.BackupSourceFolderFullPath = backupSourceFolderFullPath;
            this._RepositoryType = repositoryType;
        }

        /// <summary>
        /// Factory from an untyped container. A null argument or an object of any other type fails
        /// the as-cast and ends in ArgumentException.
        /// </summary>
        public static IAutoBackupStatusesRepository Create(object container)
        {
            var autoBackupStatusesForSQLiteContainer = container as AutoBackupStatusesForSQLiteContainer;
            if (autoBackupStatusesForSQLiteContainer == null)
            {
                throw new ArgumentException("container is not AutoBackupStatusesForSQLiteContainer"); 
            }
            return new AutoBackupStatusesBySQLiteRepository(
                autoBackupStatusesForSQLiteContainer.ConnectionString, 
                autoBackupStatusesForSQLiteContainer.AccountId,
                autoBackupStatusesForSQLiteContainer.ClientAutoBackupId, 
                autoBackupStatusesForSQLiteContainer.BackupSourceFolderFullPath,
                autoBackupStatusesForSQLiteContainer.RepositoryType
            );
        }

        /// <summary>
        /// Has an empty body; the batch methods open and dispose their own connections, so the
        /// instance owns nothing that needs releasing.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Returns every row of this instance's type, the source folder row included, fully loaded
        /// into a list.
        /// </summary>
        public IEnumerable<AutoBackupStatusModel> GetBackupStatuses()
        {
            return _InvokeDbOperation(_ConnectionString , (AutoBackupDbContext context) => {
                return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType).ToList();
            });
        }

        /// <summary>
        /// Counts rows of this type, leaving out the source folder row and rows marked
        /// NotApplicable.
        /// </summary>
        public long GetAllObjectCount()
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType
                                   && x.FullPath != BackupSourceFolderFullPath
                                   && x.Status != BackupDetailStatus.NotApplicable).Count();
            });
        }

        /// <summary>
        /// Unlike the count, this sum keeps the source folder row. DefaultIfEmpty(0) makes a query
        /// with no matching rows sum to 0.
        /// </summary>
        public long GetAllObjectFileSize()
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType
                                   && x.Status != BackupDetailStatus.NotApplicable).Select(x => x.FileSize).DefaultIfEmpty(0).Sum();
            });
        }

        /// <summary>
        /// Sums FileSize over Complete rows only, so comparing it with GetAllObjectFileSize gives
        /// uploaded versus total bytes.
        /// </summary>
        public long GetUploadObjectFileSize()
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType && x.Status == BackupDetailStatus.Complete)
                                                 .Select(x => x.FileSize).DefaultIfEmpty(0).Sum();
            });
        }

        /// <summary>
        /// Folds the distinct statuses of this type, with NotApplicable left out, into one value.
        /// Incomplete or Uploading in a mix gives Incomplete; otherwise NoDifference in a mix gives
        /// NoDifference. For example {NoDifference, Complete} gives NoDifference, and a single
        /// distinct status is returned as it is. Any other mix falls through to the lowest status
        /// in enum order, and no rows gives the enum's default value.
        /// </summary>
        public BackupDetailStatus GetStatusSummary()
        {
            var statuses = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType 
                     && x.Status != BackupDetailStatus.NotApplicable).Select(x => x.Status).Distinct().OrderBy(x => x).ToList();
            });

            // 複数の状態が混在する場合は「未完了」状態の判定が優先
            if (statuses.Count() > 1)
            {
                // Listing the checks in this order ranks Incomplete and Uploading above
                // NoDifference.
                if (statuses.Any(x => x == BackupDetailStatus.Incomplete))
                {
                    return BackupDetailStatus.Incomplete;
                }
                if (statuses.Any(x => x == BackupDetailStatus.Uploading))
                {
                    return BackupDetailStatus.Incomplete;
                }
                if (statuses.Any(x => x == BackupDetailStatus.Uploading))
                {
                    return BackupDetailStatus.Incomplete;
                }
                if (statuses.Any(x => x == BackupDetailStatus.NoDifference))
                {
                    return BackupDetailStatus.NoDifference;
                }
            }
            return statuses.FirstOrDefault();
        }

        /// <summary>
        /// Cancel wins whenever any row has it. Two or more other distinct error statuses collapse
        /// to ETC, one is returned as it is, and no error rows gives
        /// default(BackupDetailErrorStatus).
        /// </summary>
        public BackupDetailErrorStatus GetErrorStatusSummary()
        {
            var statuses = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(x => 
                                      x.RepositoryType == this._RepositoryType
                                   && x.ErrorStatus != BackupDetailErrorStatus.None
                                   && x.Status != BackupDetailStatus.NotApplicable)
                                   .Select(x => x.ErrorStatus).Distinct().OrderBy(x => x).ToList();
            });
            if(statuses.Any(x => x == BackupDetailErrorStatus.Cancel) == true)
            {
                return BackupDetailErrorStatus.Cancel;
            }
            if(statuses.Count() > 1)
            {
                return BackupDetailErrorStatus.ETC;
            }
            return statuses.FirstOrDefault();
        }

        /// <summary>
        /// Counts finished uploads of this type, the source folder row excluded.
        /// </summary>
        public long GetCompletedCount()
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                      return context.AutoBackupStatuses.Where(
                          x => x.RepositoryType == this._RepositoryType
                            && x.FullPath != BackupSourceFolderFullPath
                            && x.Status == BackupDetailStatus.Complete)
                      .Count();
            });
        }

        /// <summary>
        /// Counts rows of this type found unchanged, the source folder row excluded.
        /// </summary>
        public long GetNoDifferenceCount()
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(
                          x => x.RepositoryType == this._RepositoryType
                            && x.FullPath != BackupSourceFolderFullPath
                            && x.Status == BackupDetailStatus.NoDifference).Count();
            });
        }

        /// <summary>
        /// Counts rows with any error status other than None, whatever their Status, the source
        /// folder row excluded; GetNotExecutedCount subtracts this.
        /// </summary>
        public long GetErrorCount()
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(
                          x => x.RepositoryType == this._RepositoryType
                            && x.FullPath != BackupSourceFolderFullPath
                            && x.ErrorStatus != BackupDetailErrorStatus.None).Count();
            });
        }

        /// <summary>
        /// Same filter as above, narrowed to one given error status.
        /// </summary>
        public long GetErrorCount(BackupDetailErrorStatus errorStatus)
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
            {
                return context.AutoBackupStatuses.Where(
                          x => x.RepositoryType == this._RepositoryType
                            && x.FullPath != BackupSourceFolderFullPath
                            && x.ErrorStatus == errorStatus).Count();
            });
        }

        /// <summary>
        /// First counts rows of this type that are not Complete, NoDifference or NotApplicable,
        /// then takes away the rows that carry an error. For example 12 such rows and 4 error rows
        /// return 8. The two counts run as separate queries.
        /// </summary>
        public long GetNotExecutedCount()
        {
            var notExecutedCount = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => { 
                      return context.AutoBackupStatuses.Where(
                          x => x.RepositoryType == this._RepositoryType
                            && x.FullPath != BackupSourceFolderFullPath
                            && x.Status != BackupDetailStatus.Complete
                            && x.Status != BackupDetailStatus.NoDifference
                            && x.Status != BackupDetailStatus.NotApplicable).Count();
            });
            
            // GetErrorCount also counts error rows whose Status fell outside the first count, so a
            // mix like that can push the result below zero.
            return notExecutedCount - this.GetErrorCount();
        }

        /// <summary>
        /// The predicate is a Func rather than an Expression, so Enumerable.SingleOrDefault runs it
        /// in memory over every loaded row. It does not filter by repository type, and it throws if
        /// more than one row matches.
        /// </summary>
        public AutoBackupStatusModel Find(Func<AutoBackupStatusModel, bool> func)
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                return context.AutoBackupStatuses.SingleOrDefault(func);
            });
        }

        /// <summary>
        /// Checks the path only within this instance's repository type.
        /// </summary>
        public bool HasFullPath(string path)
        {
            return _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                return context.AutoBackupStatuses.Any(x => x.FullPath == path && x.RepositoryType == this._RepositoryType);
            });
        }

        /// <summary>
        /// Batch size for every bulk loop below and for the delete passes.
        /// </summary>
        internal readonly int _sqliteProcessingDivisionUnit = 10000;
        /// <summary>
        /// Takes each Current row into Previous. A path missing from Previous gets a copied row; a
        /// path already there gets only Status and ErrorStatus, and only when the Current row is
        /// Incomplete. The previous and cancellationToken arguments are not read.
        /// </summary>
        public void MergeCancelledAutoBackupStatus(IAutoBackupStatusesRepository previous, CancellationToken cancellationToken)
        {
            // Holds the shared lock across all batches so no other bulk method rewrites the table
            // partway through.
            lock (_locker)
            {
                // チェックするデータの数をunit件ずつに分けて処理する
                int currentCount = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses.Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current).Count();
                });

                // With no Current rows there is nothing to merge, and the early return is logged
                // as a performance note.
                if(currentCount == 0)
                {
                    RamPerformanceMonitorSingleton.Instance.RecordPerformance("AutoBackupStatuses.MergeCancelledAutoBackupStatus(): currentCount = 0");
                    return;
                }

                // Ceiling division: 25000 rows give 2 + 1 = 3 batches, and exactly 20000 give 2.
                var loopCount = currentCount / _sqliteProcessingDivisionUnit + (
                                   (currentCount % _sqliteProcessingDivisionUnit == 0) ? 0 : 1
                                );


                for (var i = 0; i < loopCount; i++)
                {
                    // Each batch opens its own connection through DisposableThreadLocal; disposing
                    // it at the end of the using block closes that batch's connection.
                    using (var sqliteConnectionOuter = DisposableThreadLocal.Create(
                                () =>
                                {
                                    var conn = new System.Data.SQLite.SQLiteConnection(_ConnectionString);
                                    conn.Open();
                                    return conn;
                                }
                             ))
                    {
                        // Inserts and updates for one batch are committed together after
                        // SaveChanges.
                        using (var sqliteTransactionOuter = sqliteConnectionOuter.Value.BeginTransaction())
                        {
                            using (var context = new AutoBackupDbContext(sqliteConnectionOuter.Value, false))
                            {
                                // Sorts by the number of backslashes in the path, which is the
                                // folder depth: a path with two separators scores 2, so parents
                                // come before their children. Skip/Take paging holds because this
                                // loop only adds or edits Previous rows, so the set of Current
                                // rows it pages through stays the same.
                                var currentPartialModels = context.AutoBackupStatuses.
                                   Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current).OrderBy(x => (x.FullPath.Length - x.FullPath.Replace("\\", "").Length)).
                                   Skip(i * _sqliteProcessingDivisionUnit).
                                   Take(_sqliteProcessingDivisionUnit).
                                   ToList();

                                foreach (var currentModel in currentPartialModels)
                                {
                                    // Lookup by the same path in the Previous partition.
                                    var archiveBackupStatusModel = context.AutoBackupStatuses.FirstOrDefault(x =>
                                                                    x.FullPath == currentModel.FullPath
                                                                    && x.RepositoryType == AutoBackupStatusesRepositoryType.Previous
                                    );
                                    if (archiveBackupStatusModel == null)
                                    {
                                        var newModel = new AutoBackupStatusModel();
                                        // The new row gets its fields from the Current row and
                                        // then a fresh RecordId, so it does not collide with the
                                        // source row's id.
                                        newModel.Copy(currentModel);
                                        newModel.RepositoryType = AutoBackupStatusesRepositoryType.Previous;
                                        newModel.GenerateRecordId();
                                        context.AutoBackupStatuses.Add(newModel);
                                    }
                                    else
                                    {
                                        // An existing Previous row keeps its own status unless the
                                        // current run left the file Incomplete.
                                        if (currentModel.Status == BackupDetailStatus.Incomplete)
                                        {
                                            archiveBackupStatusModel.Status = currentModel.Status;
                                            archiveBackupStatusModel.ErrorStatus = currentModel.ErrorStatus;
                                        }
                                    }
                                }
                                context.SaveChanges();
                            }
                            sqliteTransactionOuter.Commit();
                        }
                    }
                    // Forces a full collection after each batch, once its context and connection
                    // are disposed.
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Rebuilds Current from Previous. All Current rows are deleted first, then every Previous
        /// row that is Complete or NoDifference is copied into Current with its status set to
        /// NoDifference. The current argument is not read.
        /// </summary>
        public void TraceCompleteOrPreviousToCurrent(IAutoBackupStatusesRepository current, CancellationToken cancellationToken)
        {
            lock (_locker)
            {
                //New（current）初期化
                _InvokeDbOperationWithSave(_ConnectionString, (AutoBackupDbContext context) =>
                    context.AutoBackupStatuses.RemoveRange(
                             context.AutoBackupStatuses.Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current)
                    )
                );
                // Counts the Previous rows that will be copied, to size the batch loop; the name
                // reuses the merge method's variable.
                var currentCount = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses.Where(x => (x.Status == BackupDetailStatus.Complete
                                                                || x.Status == BackupDetailStatus.NoDifference)
                                                              && x.RepositoryType == AutoBackupStatusesRepositoryType.Previous)
                                                     .Count();
                });

                // Returns right after the delete, so Current stays empty when Previous has no
                // finished rows.
                if (currentCount == 0)
                {
                    return;
                }

                //PreviousからNewに転記
                var loopCount = currentCount / _sqliteProcessingDivisionUnit + (
                                   (currentCount % _sqliteProcessingDivisionUnit == 0) ? 0 : 1
                                );
                // Cancellation is checked once per batch. Batches committed before a cancel
                // remain, so Current can hold only part of the copy, and the earlier delete is
                // already saved.
                for (var i = 0; i < loopCount + 1; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    using (var sqliteConnectionOuter = DisposableThreadLocal.Create(
                                () =>
                                {
                                    var conn = new System.Data.SQLite.SQLiteConnection(_ConnectionString);
                                    conn.Open();
                                    return conn;
                                }
                             ))
                    {
                        using (var sqliteTransactionOuter = sqliteConnectionOuter.Value.BeginTransaction())
                        {
                            using (var context = new AutoBackupDbContext(sqliteConnectionOuter.Value, false))
                            {
                                // Paging is stable here because only Current rows change inside
                                // the loop, not the Previous rows being paged. Parents are copied
                                // before children by the depth order.
                                var upsertTargetModels = context.AutoBackupStatuses.Where(
                                        x => (
                                                x.Status == BackupDetailStatus.Complete 
                                             || x.Status == BackupDetailStatus.NoDifference
                                             )
                                          && x.RepositoryType == AutoBackupStatusesRepositoryType.Previous
                                    ).OrderBy(x => x.FullPath.Length - x.FullPath.Replace("\\", "").Length)
                                     .Skip(i * _sqliteProcessingDivisionUnit)
                                     .Take(_sqliteProcessingDivisionUnit).ToList();

                                 foreach (var previous in upsertTargetModels)
                                {
                                    // A detached copy is built so the Previous row read here is
                                    // never edited.
                                    AutoBackupStatusModel upsertModel = new AutoBackupStatusModel();
                                    upsertModel.Copy(previous); 
                                    upsertModel.RepositoryType = AutoBackupStatusesRepositoryType.Current;

                                    try
                                    {
                                        var dbModel = context.AutoBackupStatuses.FirstOrDefault(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current
                                                                                   && x.FullPath == upsertModel.FullPath
                                        );
                                        // When no Current row for the path is found, the copy is
                                        // added with a new RecordId; otherwise the found row takes
                                        // the copy's values.
                                        if (dbModel == null)
                                        {
                                            upsertModel.RepositoryType = AutoBackupStatusesRepositoryType.Current;
                                            upsertModel.GenerateRecordId();
                                            upsertModel.Status = BackupDetailStatus.NoDifference;
                                            context.AutoBackupStatuses.Add(upsertModel);
                                        }
                                        else
                                        {
                                            dbModel.Copy(upsertModel);
                                            dbModel.Status = BackupDetailStatus.NoDifference;
                                            dbModel.RepositoryType = AutoBackupStatusesRepositoryType.Current;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogSingleton.Instance.Error(ex);
                                    }
                                }
                                context.SaveChanges();
                            }
                            sqliteTransactionOuter.Commit();
                        }
                    }
                    GC.Collect();
                }
            }
        }
        public void LoadPrevious()
        {
        }
        public void LoadNew()
        {
        }

        /// <summary>
        /// Deletes every row of this instance's type in passes of up to 10000 rows. Each pass
        /// loads, removes and saves on its own, and the loop recounts until no row is left, so an
        /// interrupted clear can leave a partial set.
        /// </summary>
        public void ClearAll()
        {
            // チェックするデータの数をunit件ずつに分けて処理する
            lock (_locker)
            {
                while (_InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType).Count();
                }) > 0)
                {
                    _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
                    {
                        var deleteTargets = context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType)
                             .Take(_sqliteProcessingDivisionUnit).ToList();

                        context.AutoBackupStatuses.RemoveRange(deleteTargets);
                        context.SaveChanges();
                    });
                }

                GC.Collect();
            }
        }

        /// <summary>
        /// Runs SaveChanges inside an _InvokeDbOperation call; this class adds no pending changes
        /// before it.
        /// </summary>
        public void SaveNew()
        {
            _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                context.SaveChanges();
            });
        }

        /// <summary>
        /// Inserts or updates one row keyed by FullPath within the given partition, which defaults
        /// to Current. It does not take the shared lock.
        /// </summary>
        public void Upsert(AutoBackupStatusModel model, AutoBackupStatusesRepositoryType repositoryType = AutoBackupStatusesRepositoryType.Current)
        {
            _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                try
                {
                    // なければ新規に作成，あればUPDATEする

                    var dbModel = context.AutoBackupStatuses.FirstOrDefault(x => x.RepositoryType == repositoryType
                                                                            && x.FullPath == model.FullPath);
                    // On insert the caller's own model object is stamped with the type and a new
                    // RecordId and then added, so the caller sees those changes.
                    if (dbModel == null)
                    {
                        model.RepositoryType = repositoryType;
                        model.GenerateRecordId();
                        context.AutoBackupStatuses.Add(model);
                    }
                    else
                    {
                        // Copy transfers the incoming values onto the tracked row, and
                        // RepositoryType is set after it so the row stays in the requested
                        // partition.
                        dbModel.Copy(model);
                        dbModel.RepositoryType = repositoryType;
                    }

                    context.SaveChanges();
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            });
        }

        /// <summary>
        /// Upsert already saves, so this only forwards the model with the default Current
        /// partition.
        /// </summary>
        public void UpsertAndSaveNew(AutoBackupStatusModel model)
        {
            Upsert(model);
        }

        /// <summary>
        /// Rotates the snapshots in three steps under the shared lock: delete all Previous rows,
        /// relabel every Current row as Previous, then delete any Current rows still present. Each
        /// step loops in chunks of up to 10000 until its condition is false.
        /// </summary>
        public void UpdatePrevious()
        {
            lock (_locker)
            {
                while (_InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses.Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Previous).Count();
                }) > 0)
                {
                    _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
                    {
                        var deleteTargets = context.AutoBackupStatuses.Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Previous)
                             .Take(_sqliteProcessingDivisionUnit).ToList();
                        context.AutoBackupStatuses.RemoveRange(deleteTargets);
                        context.SaveChanges();
                    });
                }

                // The loop ends once no Current row remains. Each pass retypes up to 10000 rows,
                // and those rows drop out of the Current filter for the next pass.
                while (_InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses.Any(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current);
                }))
                {
                    using (var sqliteConnectionOuter = DisposableThreadLocal.Create(
                                () =>
                                {
                                    var conn = new System.Data.SQLite.SQLiteConnection(_ConnectionString);
                                    conn.Open();
                                    return conn;
                                }
                             ))
                    {
                        // This context runs with no explicit transaction, so each chunk's relabel
                        // is saved on its own.
                        using (var context = new AutoBackupDbContext(sqliteConnectionOuter.Value, false))
                        {
                            //New to Previous
                            var transferTargets = context.AutoBackupStatuses.Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current)
                                                         .Take(_sqliteProcessingDivisionUnit);

                            foreach (var transferTarget in transferTargets)
                            {
                                transferTarget.RepositoryType = AutoBackupStatusesRepositoryType.Previous;
                            }

                            context.SaveChanges();
                        }
                    }
                    GC.Collect();
                }

                // Reached only after the relabel loop found no Current rows, so this pass deletes
                // only Current rows that exist at that point.
                while (_InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses.Any(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current);
                }))
                {
                    _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) =>
                    {
                        var deleteTargets = context.AutoBackupStatuses.Where(x => x.RepositoryType == AutoBackupStatusesRepositoryType.Current)
                            .Take(_sqliteProcessingDivisionUnit).ToList();

                        context.AutoBackupStatuses.RemoveRange(deleteTargets);
                        context.SaveChanges();
                    });
                }
            }
        }

        /// <summary>
        /// Writes a CSV of this type's rows that carry an error and returns its path. It returns an
        /// empty string, with no file written, when no row outside Complete, NoDifference and
        /// NotApplicable exists. That check looks at Status, while the rows written are chosen by
        /// ErrorStatus, so a file can hold only the header line.
        /// </summary>
        public string WriteCSV(string accountId, string BackupSourceFolderName, System.DateTime outputDateTime)
        {
            if (!_InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                return context.AutoBackupStatuses.Any(x => x.RepositoryType == this._RepositoryType
                                    && (
                                           x.Status != BackupDetailStatus.NoDifference
                                        && x.Status != BackupDetailStatus.Complete
                                        && x.Status != BackupDetailStatus.NotApplicable)
                                    && x.FullPath != BackupSourceFolderFullPath );
            }))
            {
                return string.Empty;
            }

            // The folder is built from the base directory, the company code, the error-list folder
            // suffix and the account id; the file name also uses the source folder name and the
            // time converted to JST.
            var relativeFilePath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,
                                 OEMCompanySingleton.Instance.LoadCompanyCode(),
                                 CoreConstFactory.Const.ERROR_LIST_CSV_FOLDERNAME_SUFFIX,
                                 accountId);

            var filePath = FileNameUtil.CombineCsvFileName(
                relativeFilePath, CoreConstFactory.Const.ERROR_LIST_CSV_FILENAME_SUFFIX,
                BackupSourceFolderName, CommonUtil.ConvertToJST(outputDateTime));

            // 出力先のフォルダがないときは作成する
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                // A failure to create the folder is logged and rethrown, so the caller sees it.
                try
                {
                    var crateDirectoryInfo = Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
            }

            // Overwrites any existing file (append is false). System.Text.Encoding.UTF8 writes a
            // byte order mark before the header.
            using (var sw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
            {
                string row = string.Empty;
                row = AutoBackupStatusModel.GenerateCSVHeaderString();
                sw.WriteLine(row);
                // Rows are read 10000 at a time ordered by ErrorStatus, so rows with the same
                // error status end up next to each other in the file.
                int oneLoopLimit = 10000;
                int readCount = 0;
                while (true)
                {

                    var models = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                        return context.AutoBackupStatuses.Where(x => x.RepositoryType == this._RepositoryType
                                                       && x.ErrorStatus != BackupDetailErrorStatus.None
                                                       && x.FullPath != BackupSourceFolderFullPath)
                                                         .OrderBy(x => x.ErrorStatus)
                                                         .Skip(readCount * oneLoopLimit)
                                                         .Take(oneLoopLimit)
                                                         .ToList();
                    });
                    // Incremented before the empty check, so page n reads rows n*10000 to
                    // n*10000+9999 and the first empty page ends the loop.
                    readCount++;

                    if (models.Count <= 0)
                    {
                        break;
                    }

                    foreach (var model in models)
                    {
                        row = model.GenerateCSVValueString();
                        sw.WriteLine(row);
                    }
                }
                // Returned inside the using block; the writer is flushed and closed as control
                // leaves it.
                return filePath;
            }
        }

        /// <summary>
        /// Marks every row of this type still waiting, unset or uploading as Incomplete with
        /// PowerOffInterruption, and returns how many rows it changed.
        /// </summary>
        public int UpdateUntreatedToIncomplete()
        {
            int count = 0;
            lock (_locker)
            {
                // チェックするデータの数をunit件ずつに分けて処理する
                int currentCount = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses
                                .Where(x => x.RepositoryType == this._RepositoryType && 
                                              (
                                                 x.Status == BackupDetailStatus.Wait
                                              || x.Status == BackupDetailStatus.None
                                              || x.Status == BackupDetailStatus.Wait
                                              || x.Status == BackupDetailStatus.Uploading)
                                        ).Count();
                });

                // Returns 0 with no connection opened when nothing is untreated.
                if (currentCount == 0)
                {
                    return 0;
                }

                // Same ceiling division as elsewhere: 15000 rows give two passes, of 10000 and
                // 5000 rows.
                var loopCount = currentCount / _sqliteProcessingDivisionUnit + (
                                    (currentCount % _sqliteProcessingDivisionUnit == 0) ? 0 : 1
                                );

                for (var i = 0; i < loopCount; i++)
                {
                    using (var sqliteConnectionOuter = DisposableThreadLocal.Create(
                                   () =>
                                   {
                                       var conn = new System.Data.SQLite.SQLiteConnection(_ConnectionString);
                                       conn.Open();
                                       return conn;
                                   }
                               ))
                    {
                        using (var context = new AutoBackupDbContext(sqliteConnectionOuter.Value, false))
                        {
                            // No Skip is used because rows updated in a pass no longer match the
                            // filter, so each pass's Take lands on the next untreated rows.
                            // Ordering by RecordId fixes which rows come first.
                            var transferTargets = context.AutoBackupStatuses
                                .Where(x => x.RepositoryType == this._RepositoryType && 
                                              (
                                                 x.Status == BackupDetailStatus.Wait
                                              || x.Status == BackupDetailStatus.None
                                              || x.Status == BackupDetailStatus.Wait
                                              || x.Status == BackupDetailStatus.Uploading)
                                        )
                                .OrderBy(x => x.RecordId)
                                .Take(_sqliteProcessingDivisionUnit)
                                .ToList();

                            foreach (var transferTarget in transferTargets)
                            {
                                try
                                {
                                    // count only grows for rows whose edit did not throw; all
                                    // edits in the batch are written by the single SaveChanges
                                    // below.
                                    transferTarget.Status = BackupDetailStatus.Incomplete;
                                    transferTarget.ErrorStatus = BackupDetailErrorStatus.PowerOffInterruption;
                                    count++;
                                }
                                catch (Exception ex)
                                {
                                    LogSingleton.Instance.Error(ex);
                                }
                            }

                            context.SaveChanges();
                        }
                    }
                    GC.Collect();
                }
            }
            return count;
        }

        /// <summary>
        /// Same batching as UpdateUntreatedToIncomplete, but with a caller-chosen status, error
        /// status and partition, and it returns nothing. If status is Wait, None or Uploading,
        /// updated rows still match the filter and every pass reselects the same batch.
        /// </summary>
        public void UpdateUntreatedToDesignatedStatus(
            BackupDetailStatus status, 
            BackupDetailErrorStatus errorStatus,
            AutoBackupStatusesRepositoryType repositoryType = AutoBackupStatusesRepositoryType.Current
        )
        {
            int count = 0;
            lock (_locker)
            {
                // チェックするデータの数をunit件ずつに分けて処理する
                int currentCount = _InvokeDbOperation(_ConnectionString, (AutoBackupDbContext context) => {
                    return context.AutoBackupStatuses
                                .Where(x => x.RepositoryType == repositoryType &&
                                              ( 
                                                     x.Status == BackupDetailStatus.Wait
                                                  || x.Status == BackupDetailStatus.None
                                                  || x.Status == BackupDetailStatus.Wait
                                                  || x.Status == BackupDetailStatus.Uploading
                                               )
                                        ).Count();
                });

                if (currentCount == 0)
                {
                    return;
                }
                var loopCount = currentCount / _sqliteProcessingDivisionUnit + (
                                    (currentCount % _sqliteProcessingDivisionUnit == 0) ? 0 : 1
                                );

                for (var i = 0; i < loopCount; i++)
                {
                    // Created outside a using, so the finally block below is what disposes the
                    // connection, even when the batch throws.
                    var sqliteConnectionOuter = DisposableThreadLocal.Create(
                        () =>
                        {
                            var conn = new System.Data.SQLite.SQLiteConnection(_ConnectionString);
                            conn.Open();
                            return conn;
                        }
                    );
                    try
                    {
                        using (var context = new AutoBackupDbContext(sqliteConnectionOuter.Value, false))
                        {
                            // No OrderBy here, so the rows in each batch come in whatever order
                            // SQLite returns them.
                            var transferTargets = context.AutoBackupStatuses
                                .Where(x => x.RepositoryType == repositoryType &&
                                              (
                                                    x.Status == BackupDetailStatus.Wait
                                                 || x.Status == BackupDetailStatus.None
                                                 || x.Status == BackupDetailStatus.Wait
                                                 || x.Status == BackupDetailStatus.Uploading
                                              )
                                        )
                                .Take(_sqliteProcessingDivisionUnit)
                                .ToList();

                            foreach (var transferTarget in transferTargets)
                            {
                                try
                                {
                                    transferTarget.Status = status;
                                    transferTarget.ErrorStatus = errorStatus;
                                    // count is local and never returned or logged.
                                    count++;
                                }
                                catch (Exception ex)
                                {
                                    LogSingleton.Instance.Error(ex);
                                }
                            }

                            context.SaveChanges();
                        }
                    }
                    finally
                    {
                        sqliteConnectionOuter?.Dispose();
                    }
                    GC.Collect();
                }
            }
        }
        #endregion
    }
}
