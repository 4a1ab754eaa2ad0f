/*
 * Keeps the files and folders found under one backup root in a SQLite database through
 * AutoBackupDbContext, along with per-path backup statuses, and hands them back for upload. A scan
 * session runs RaiseFindBegin first, which empties the object table and opens a long-lived
 * connection, context and transaction. Many Add and Delete calls then stage rows and commit them
 * in batches, and RaiseFindEnd commits the rest and closes the session. Add sets each object's
 * status from the previous run's status row, optional server-side diff checks and the path length.
 * The counting properties, lookups and updates run on their own through _InvokeDbOperation, and a
 * static lock shared by every instance keeps batch commits apart from those updates and page
 * fetches.
 */
using System.Data.Common;
using System.Data.SQLite;
using GalmeRen.Core.Const;
using GalmeRen.Core.Contexts;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Service.Container;
using static GalmeRen.Core.Utils.LogSingleton;

namespace GalmeRen.Service.Repositories;

/// <summary>
/// バックアップ元リポジトリ
/// </summary>
public class BackupSourceBySQLiteRepository : SQLiteRepositoryInvokerBase, IBackupSourceRepository, IDisposable
{
    /// <summary>
    /// Static, so this lock is shared by every instance in the process; it guards the batch commits
    /// in Add and Delete, the page fetches in GetUploadSourceObjects, UpdateObject,
    /// UpdateUntreatedToDesignatedStatusBks and ClearAll.
    /// </summary>
    static object _locker = new();

    /// <summary>
    /// Lets one caller at a time into Add and Delete; it exists only between RaiseFindBegin, which
    /// creates it, and RaiseFindEnd, which disposes it.
    /// </summary>
    private SemaphoreSlim _semaphore;

    /// <summary>
    /// 探索済みのファイル数
    /// </summary>
    public int cursorFileCount
    {
        // Counts rows that are not folders, read through _InvokeDbOperation rather than through
        // the batch session in _Context.
        get => _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Count(x => !x.IsFolder));
    }

    /// <summary>
    /// 探索済みのフォルダ数
    /// </summary>
    public int cursorFolderCount
    {
        get => _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Count(x => x.IsFolder));
    }

    /// <summary>
    /// バックアップオブジェクト数
    /// </summary>
    public long ObjectCount
    {
        get => _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Count());
    }

    /// <summary>
    /// バックアップオブジェクト数（ルートフォルダ除外）
    /// </summary>
    public long ObjectCountWithoutRootFolder
    {
        // Excludes only the row whose ObjectFullPath equals _rootDirectoryFullPath as an exact
        // string, so a root stored with different casing or a trailing separator is still counted.
        get => _InvokeDbOperation(
            _ConnectionString,
            context => context.BackupFileSystemObjects.Count(x => x.ObjectFullPath != _rootDirectoryFullPath)
        );
    }

    /// <summary>
    /// 合計ファイルサイズ
    /// </summary>
    public long TotalFileSize
    {
        // Sums FileSize over all rows, folders included, with the null checks falling back to 0.
        get => _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects?.Select(x => x.FileSize)?.Sum(x => x) ?? 0);
    }

    /// <summary>
    /// 一つでも稼働停止によるキャンセルのステータスが含まれているか
    /// </summary>
    public bool HasCanceledStatus
    {
        // True as soon as any one row carries the Cancel error status.
        get => _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Any(x => x.ErrorStatus == BackupDetailErrorStatus.Cancel));
    }

    /// <summary>
    /// 前回成功したAutoBackupStatusesリポジトリ
    /// </summary>
    internal IAutoBackupStatusesRepository _PreviousStatusesRepository { get; set; }

    /// <summary>
    /// 当回のAutoBackupStatusesリポジトリ
    /// </summary>
    internal IAutoBackupStatusesRepository _CurerntStatusesRepository { get; set; }

    internal string _ConnectionString { get; set; }
    /// <summary>
    /// _Connection, _Context and _Transaction make up the write session of Add and Delete:
    /// RaiseFindBegin creates them, each batch commit disposes and recreates all three, and
    /// RaiseFindEnd commits and disposes them. The context is built on _Connection.Value, so its
    /// changes are written inside the open _Transaction.
    /// </summary>
    internal DisposableThreadLocal<SQLiteConnection> _Connection { get; set; }
    internal AutoBackupDbContext _Context { get; set; }
    internal SQLiteTransaction _Transaction { get; set; }
    internal string _AccountId { get; set; }

    /// <summary>
    /// When left null, Add skips both the upload-difference and the delete-difference checks.
    /// </summary>
    public DiffCompareRepository DiffCompareRepository { get; set; } = null;
    /// <summary>
    /// Number of Add calls since the last commit; it is reset to 0 after each commit in Add or
    /// Delete.
    /// </summary>
    private int _addCount = 0;
    /// <summary>
    /// One value serves three purposes: the batch size after which Add commits, the page size of
    /// GetUploadSourceObjects, and the deletion chunk size in RaiseFindBegin and ClearAll.
    /// </summary>
    internal readonly int _sqliteProcessingDivisionUnit = 500;

    /// <summary>
    /// ルートフォルダのフルパス
    /// </summary>
    internal string _rootDirectoryFullPath;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="connectionString">SQLite接続文字列</param>
    /// <param name="accountId">アカウントID</param>
    /// <param name="previousStatusesRepository">前回のAutoBackupStatusesリポジトリ</param>
    /// <param name="currentStatusesRepository">当回のAutoBackupStatusesリポジトリ</param>
    /// <param name="rootDirectoryFullPath">ルートフォルダのフルパス</param>
    internal BackupSourceBySQLiteRepository(
        string connectionString,
        string accountId,
        IAutoBackupStatusesRepository previousStatusesRepository,
        IAutoBackupStatusesRepository currentStatusesRepository,
        string rootDirectoryFullPath
    )
    {
        // accountId and rootDirectoryFullPath must be non-blank and both status repositories
        // non-null; connectionString is stored as given. No connection is opened here, because the
        // write session starts in RaiseFindBegin.
        if (string.IsNullOrWhiteSpace(accountId))
        {
            throw new ArgumentException($"'{nameof(accountId)}' を null または空白にすることはできません", nameof(accountId));
        }

        if (previousStatusesRepository == null)
        {
            throw new ArgumentNullException(nameof(previousStatusesRepository));
        }

        if (currentStatusesRepository == null)
        {
            throw new ArgumentNullException(nameof(currentStatusesRepository));
        }

        if (string.IsNullOrWhiteSpace(rootDirectoryFullPath))
        {
            throw new ArgumentException($"'{nameof(rootDirectoryFullPath)}' を null または空白にすることはできません", nameof(rootDirectoryFullPath));
        }

        _ConnectionString = connectionString;
        _AccountId = accountId;
        _PreviousStatusesRepository = previousStatusesRepository;
        _CurerntStatusesRepository = currentStatusesRepository;
        _rootDirectoryFullPath = rootDirectoryFullPath;
    }

    public static IBackupSourceRepository Create(object container)
    {
        // Accepts only a BackupSourceForSQLiteContainer and passes its five values to the
        // constructor, which then applies its own argument checks.
        if (container is not BackupSourceForSQLiteContainer dto)
        {
            throw new ArgumentException($"container is not BackupSourceForSQLiteContainer");
        }

        return new BackupSourceBySQLiteRepository(dto.ConnectionString, dto.AccountId, dto.PreviousStatusesRepository, dto.CurrentStatusesRepository, dto.RootDirectoryFullPath);
    }

    /// <summary>
    /// オブジェクトを追加する
    /// </summary>
    /// <param name="model"></param>
    public void Add(BackupFileSystemObjectModel model)
    {
        // Requires RaiseFindBegin to have run, since the semaphore, context and transaction used
        // below are created there. The finally block releases the semaphore even when staging or
        // committing throws.
        _semaphore.Wait();
        try
        {

        // Objects flagged with prohibited characters skip status reuse, the diff checks and the
        // path-length check, and are stored with the status they arrived with.
        if (!model.IsProhibitedCharacters)
        {
            var lastTimeStatus = _Context.AutoBackupStatuses.SingleOrDefault(x => x.FullPath == model.ObjectFullPath && x.RepositoryType == AutoBackupStatusesRepositoryType.Previous); //前回バックアップステータス

            if (lastTimeStatus != null)
            {
                // スペック上は0バイトの場合もバックアップステータスを引き継ぐ仕様だったが、場合によっては存在しないファイルを取りに行ってしまってPROきぼうが存在していないエラーに落ちてしまうことがある
                if (model.Status != BackupDetailStatus.NotApplicable)
                {
                    // Reuse needs all three conditions. For example, a file that succeeded last
                    // time at 1024 bytes but now has 2048 bytes keeps its incoming status. On a
                    // match, the previous run's ObjectId is carried forward.
                    if (
                        lastTimeStatus.Status.IsSucceededOrNoDifference()
                        && lastTimeStatus.FileSize == model.FileSize
                        && lastTimeStatus.LastUpdatedUnixTime == model.LastUpdatedUnixTime
                    ) //前回処理した結果、ステータスが成功して、ファイルのサイズと最終更新時刻が一緒だったらスキップ
                    {
                        model.ObjectId = lastTimeStatus.ObjectId;
                        model.Status = BackupDetailStatus.NoDifference;
                        model.ErrorStatus = BackupDetailErrorStatus.None;
                    }
                }
            }

            // 差分転送
            if (DiffCompareRepository != null)
            {
                // スキップ対象（＝ 同サイズで、更新日時が同じ）の場合は、サーバー上の存在有無を判断しない
                if (model.Status != BackupDetailStatus.NotApplicable)
                {
                    // アップロード差分
                    if (DiffCompareRepository.IsEnableDiffCompareUpload)
                    {
                        // This check runs after the previous-status step, so a file just marked
                        // NoDifference is set back to Wait when the server has nothing under the
                        // decorated relative path.
                        string relativePath = GetDecoratedRelativePath(model);

                        // ファイルがサーバー上に存在しなければ転送対象とする
                        if (!DiffCompareRepository.IsExistOnServer(relativePath))
                        {
                            model.Status = BackupDetailStatus.Wait;
                            model.ErrorStatus = BackupDetailErrorStatus.None;
                        }
                    }
                }

                // ファイル削除差分
                if (DiffCompareRepository.IsEnableDiffCompareDelete)
                {
                    // Delete-difference marking runs for every status, NotApplicable included. It
                    // only changes a tracked ServerUploadedObjects row in _Context, which is
                    // written at the next SaveChanges, and SingleOrDefault throws if two rows
                    // share the same relative path.
                    string relativePath = GetDecoratedRelativePath(model);
                    // サーバー上にあるファイルオブジェクトのModel可能性がある
                    ServerUploadedObjectModel serverUploadedObjectOrNull = _Context.ServerUploadedObjects.SingleOrDefault(x => x.RelativePath == relativePath);

                    // サーバー上の オブジェクト データベースに上書き
                    if (serverUploadedObjectOrNull != null)
                    {
                        serverUploadedObjectOrNull.IsExistsOnLocal = true;
                    }
                }
            }

            // パスが長すぎる時ははじく
            if (model.ObjectFullPath.Length > CoreConstFactory.Const.MAX_PATH_LENGTH)
            {
                // Applied last, so it overrides any NoDifference or Wait set above. The full
                // path's character count is compared with CoreConstFactory.Const.MAX_PATH_LENGTH.
                model.Status = BackupDetailStatus.Incomplete;
                model.ErrorStatus = BackupDetailErrorStatus.PathLengthTooLong;
                LogSingleton.Instance.Error("最大パス長超過：" + model.ObjectFullPath);
            }
        }

        AutoBackupStatusModel currentTimeStatus = null; //当回バックアップステータス
        // A Current status row is built only when this query finds none for the path; the query
        // goes through _Context inside the open transaction.
        var existsCurrentTimeStatus = _Context.AutoBackupStatuses.SingleOrDefault(x => x.FullPath == model.ObjectFullPath && x.RepositoryType == AutoBackupStatusesRepositoryType.Current);

        // 当回バックアップステータスリポジトリに記録が無い時、作成してレコードを記録
        if (existsCurrentTimeStatus == null)
        {
            currentTimeStatus = new(model);
            currentTimeStatus.GenerateRecordId();
            currentTimeStatus.RepositoryType = AutoBackupStatusesRepositoryType.Current;
        }

        // The object gets a fresh record id on every Add, whereas a status row gets one only when
        // it is newly created.
        model.GenerateRecordId();

        // With the semaphore held, only one Add runs at a time, so the count rises by exactly one
        // per call.
        _addCount = Interlocked.Increment(ref _addCount);

        lock (_locker)
        {
            // The context only tracks these entities; nothing reaches the database until
            // SaveChanges runs in a batch commit, Delete or RaiseFindEnd.
            _Context.BackupFileSystemObjects.Add(model);

            if (currentTimeStatus != null)
            {
                _Context.AutoBackupStatuses.Add(currentTimeStatus);
            }

            // Commits once the count passes the unit: with the unit at 500, the 501st Add since
            // the last reset writes the 501 staged objects, their new status rows and any other
            // tracked changes in one transaction.
            if (_addCount > _sqliteProcessingDivisionUnit)
            {
                // Actually save to SQLite
                _Context.SaveChanges();
                _Transaction.Commit();
                _Transaction.Dispose();
                _Context.Dispose();

                // Disposing the context discards everything it tracked; the fresh connection,
                // context and transaction below take their place for the next batch.
                _Connection.Dispose();
                GC.Collect();

                // The factory opens a new SQLiteConnection on the stored connection string, and
                // the new context and transaction are built on _Connection.Value.
                _Connection = DisposableThreadLocal.Create<SQLiteConnection>(() =>
                {
                    var conn = new SQLiteConnection(_ConnectionString);
                    conn.Open();
                    return conn;
                });
                _Context = new AutoBackupDbContext(_Connection.Value, false);

                _Transaction = _Connection.Value.BeginTransaction();
                _addCount = 0;
                RamPerformanceMonitorSingleton.Instance.RecordPerformance("BackupSourceBySQLiteRepository.Add(): _Context.SaveChanges()実行");
            }
        }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    private string GetDecoratedRelativePath(BackupFileSystemObjectModel model)
    {
        // サーバー側の保存先は、ルートフォルダの頭に「プライマリドライブ名（フォルダ名なし）」を付けた相対パスになっている
        // ドライブ直下は付けない
        var relativePath = model.GetRelativePath(_rootDirectoryFullPath);
        // Prefixes only when the root itself is a drive root. For root C:\, Path.GetPathRoot
        // returns C:\, which is equal, so the name from FileNameUtil is joined in front. For root
        // C:\Data it also returns C:\, which is unequal, so the path stays as GetRelativePath
        // produced it. An empty relative path is never prefixed.
        if (!string.IsNullOrEmpty(relativePath) && Path.GetPathRoot(_rootDirectoryFullPath) == _rootDirectoryFullPath)
        {
            relativePath = Path.Combine(FileNameUtil.GetFolderNameOrDriveName(_rootDirectoryFullPath), relativePath);
        }

        return relativePath;
    }

    /// <summary>
    /// 指定のパスにあるオブジェクトを削除する
    /// </summary>
    /// <param name="fullPath"></param>
    public void Delete(string fullPath)
    {
        // Flushes the pending batch first, so an object added in the same batch is committed and
        // visible to the fresh context's query; this also resets _addCount.
        _semaphore.Wait();
        try
        {

        lock (_locker)
        {
            _Context.SaveChanges();
            _Transaction.Commit();
            _Transaction.Dispose();
            _Context.Dispose();

            _Connection.Dispose();

            GC.Collect();

            _Connection = DisposableThreadLocal.Create<SQLiteConnection>(() =>
            {
                var conn = new SQLiteConnection(_ConnectionString);
                conn.Open();
                return conn;
            });

            _Context = new AutoBackupDbContext(_Connection.Value, false);

            _Transaction = _Connection.Value.BeginTransaction();
            _addCount = 0;
            RamPerformanceMonitorSingleton.Instance.RecordPerformance("BackupSourceBySQLiteRepository.Add(): _Context.SaveChanges()実行");

            // Only the row with exactly this path is removed; rows under a deleted folder and
            // Previous status rows stay. When nothing matches, the method still commits and
            // reopens the session.
            var currentObject = _Context.BackupFileSystemObjects.SingleOrDefault(x => x.ObjectFullPath == fullPath);

            if (currentObject != null)
            {
                _Context.BackupFileSystemObjects.Remove(currentObject);
            }

            var autoBackupStatusModel = _Context.AutoBackupStatuses.SingleOrDefault(x => x.FullPath == fullPath && x.RepositoryType == AutoBackupStatusesRepositoryType.Current);
            if (autoBackupStatusModel != null)
            {
                _Context.AutoBackupStatuses.Remove(autoBackupStatusModel);
            }

            // The removal is committed at once and the session is reopened, so Add can keep
            // staging afterwards into a new transaction.
            _Context.SaveChanges();
            _Transaction.Commit();
            _Transaction.Dispose();
            _Context.Dispose();

            _Connection.Dispose();

            GC.Collect();

            _Connection = DisposableThreadLocal.Create<SQLiteConnection>(() =>
            {
                var conn = new SQLiteConnection(_ConnectionString);
                conn.Open();
                return conn;
            });

            _Context = new AutoBackupDbContext(_Connection.Value, false);

            _Transaction = _Connection.Value.BeginTransaction();
        }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// 親オブジェクトを取得する
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public BackupFileSystemObjectModel GetParentObject(string path)
    {
        // For C:\a\b.txt the parent path is C:\a; the result is null when no stored row has that
        // path.
        var parentPath = Path.GetDirectoryName(path);

        return _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Where(x => x.ObjectFullPath == parentPath).FirstOrDefault());
    }

    /// <summary>
    /// すべてのオブジェクトを取得する
    /// </summary>
    /// <returns></returns>
    public IEnumerable<BackupFileSystemObjectModel> GetAllObjects()
    {
        // Materialized with ToList, so the returned list is filled before the call returns.
        return _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.ToList());
    }

    /// <summary>
    /// すべてのフォルダを取得する
    /// </summary>
    /// <returns></returns>
    public IEnumerable<BackupFileSystemObjectModel> GetAllFolders()
    {
        // Ordered by PathDelimiterCount, shallowest first; the query is returned without ToList.
        return _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Where(x => x.IsFolder).OrderBy(x => x.PathDelimiterCount));
    }

    /// <summary>
    /// ルートフォルダを取得する
    /// </summary>
    /// <returns></returns>
    public string GetRootFolderPath()
    {
        // Takes the shallowest folder as the root and returns an empty string when no folder is
        // stored.
        return _InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Where(x => x.IsFolder).OrderBy(x => x.PathDelimiterCount).FirstOrDefault()?.ObjectFullPath ?? "");
    }

    /// <summary>
    /// アップロード元となるファイルシステムオブジェクトを取得する
    /// </summary>
    /// <param name="isRetry">リトライ試行かどうか</param>
    /// <param name="hasCommunicationError">エラーとしてハンドリングする通信エラー</param>
    /// <returns></returns>
    public IEnumerable<BackupFileSystemObjectModel> GetUploadSourceObjects(bool isRetry, BackupHistoryErrorStatus hasCommunicationError = BackupHistoryErrorStatus.None)
    {
        // Sort key for folders: 0 for a drive root such as C:\, otherwise PathDelimiterCount.
        Func<BackupFileSystemObjectModel, int> func = (BackupFileSystemObjectModel x) =>
        {
            string fullPath = x.ObjectFullPath;
            return Path.GetPathRoot(fullPath) == fullPath ? 0 : x.PathDelimiterCount;
        };

        // フォルダ、ファイルを順に
        RamPerformanceMonitorSingleton.Instance.RecordPerformance("GetUploadSourceObjects: yielding開始: Directory");
        // The method is an iterator, so nothing runs until the caller enumerates. Each round
        // re-checks the predicate and fetches up to 500 matching folders, so the caller must move
        // each yielded object out of the upload-source state, for example by saving a new status
        // with UpdateObject, or the same page is yielded again without end. All folders come
        // before any file.
        while (
            _InvokeDbOperation(
                _ConnectionString,
                context => context.BackupFileSystemObjects.Any(BackupFileSystemObjectModel.IsUploadSourceFolderExpression(isRetry, hasCommunicationError))
            )
        )
        {
            IEnumerable<BackupFileSystemObjectModel> folders;

            lock (_locker)
            {
                // Because func is a delegate rather than an expression, OrderBy and Take run in
                // memory: every matching folder row is loaded, sorted, then cut to 500.
                folders = _InvokeDbOperation(
                    _ConnectionString,
                    context =>
                        context
                            .BackupFileSystemObjects.Where(BackupFileSystemObjectModel.IsUploadSourceFolderExpression(isRetry, hasCommunicationError))
                            .OrderBy(func)
                            .Take(_sqliteProcessingDivisionUnit)
                            .ToList()
                );
            }

            // The lock covers only the fetch and is released before yielding, so other holders of
            // the lock can run while the caller handles the page.
            foreach (var folder in folders)
            {
                yield return folder;
            }

            folders = null;
            GC.Collect();
        }

        RamPerformanceMonitorSingleton.Instance.RecordPerformance("GetUploadSourceObjects: yielding開始: File");
        while (
            _InvokeDbOperation(
                _ConnectionString,
                context => context.BackupFileSystemObjects.Any(BackupFileSystemObjectModel.IsUploadSourceFileExpression(isRetry, hasCommunicationError))
            )
        )
        {
            IEnumerable<BackupFileSystemObjectModel> files;
            lock (_locker)
            {
                // Here the ordering lambda becomes an expression, so sorting and the 500-row limit
                // are part of the query handed to the provider.
                files = _InvokeDbOperation(
                    _ConnectionString,
                    context =>
                        context
                            .BackupFileSystemObjects.Where(BackupFileSystemObjectModel.IsUploadSourceFileExpression(isRetry, hasCommunicationError))
                            .OrderBy(x => x.PathDelimiterCount)
                            .Take(_sqliteProcessingDivisionUnit)
                            .ToList()
                );
            }

            foreach (var file in files)
            {
                yield return file;
            }

            files = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// ディレクトリが指定されて検索開始を促された時の処理
    /// </summary>
    public void RaiseFindBegin()
    {
        // Removes every stored object in chunks of 500, saving after each chunk; rows in
        // AutoBackupStatuses are left untouched. This must run before Add or Delete.
        while (_InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Count()) > 0)
        {
            _InvokeDbOperation(
                _ConnectionString,
                context =>
                {
                    List<BackupFileSystemObjectModel> targetFolders = context.BackupFileSystemObjects.Take(_sqliteProcessingDivisionUnit).ToList();
                    context.BackupFileSystemObjects.RemoveRange(targetFolders);
                    context.SaveChanges();
                }
            );

            GC.Collect();
        }

        GC.Collect();

        // Opens the write session and creates the semaphore that Add and Delete wait on.
        _Connection = DisposableThreadLocal.Create<SQLiteConnection>(() =>
        {
            var conn = new SQLiteConnection(_ConnectionString);
            conn.Open();
            return conn;
        });

        _Context = new AutoBackupDbContext(_Connection.Value, false);

        _Transaction = _Connection.Value.BeginTransaction();

        _semaphore = new SemaphoreSlim(1, 1);
        RamPerformanceMonitorSingleton.Instance.RecordPerformance("BackupSourceBySQLiteRepository.RaiseFindBegin()");
    }

    /// <summary>
    /// ディレクトリの検索が終了した時の処理
    /// </summary>
    public void RaiseFindEnd()
    {
        // The semaphore is disposed first, so a later Add or Delete throws until RaiseFindBegin
        // runs again. The remaining staged rows are then saved and committed, and the session is
        // closed.
        _semaphore.Dispose();
        _Context.SaveChanges();
        _Transaction.Commit();
        _Transaction.Dispose();
        _Context.Dispose();

        _Connection.Dispose();

        GC.Collect();
        RamPerformanceMonitorSingleton.Instance.RecordPerformance("BackupSourceBySQLiteRepository.RaiseFindEnd()");
    }

    /// <summary>
    /// オブジェクトを更新する
    /// </summary>
    /// <param name="model"></param>
    public void UpdateObject(BackupFileSystemObjectModel model)
    {
        // Runs on its own context through _InvokeDbOperation; it expects a stored row with the
        // model's ObjectFullPath and copies the model's values into it with Copy.
        lock (_locker)
        {
            _InvokeDbOperation(
                _ConnectionString,
                context =>
                {
                    var target = context.BackupFileSystemObjects.SingleOrDefault(x => x.ObjectFullPath == model.ObjectFullPath);

                    target.Copy(model);

                    context.SaveChanges();
                }
            );
        }
    }

    /// <summary>
    /// 完了していないオブジェクトを再試行待ちのステータスに変更する
    /// </summary>
    public void UpdateUntreatedToDesignatedStatusBks(BackupDetailStatus status, BackupDetailErrorStatus errorStatus)
    {
        int updateTotalCounter = 0;

        lock (_locker)
        {
            // Counts objects still in Wait or Uploading; when there are none, it returns before
            // opening any connection.
            int resultObjectCount = _InvokeDbOperation(
                _ConnectionString,
                context =>
                    context.BackupFileSystemObjects.Count(x => x.Status == BackupDetailStatus.Wait || x.Status == BackupDetailStatus.Wait || x.Status == BackupDetailStatus.Uploading || x.Status == BackupDetailStatus.Uploading)
            );

            if (resultObjectCount == 0)
            {
                return;
            }

            // 10000ずつに分割して処理する
            int splitBkUnitCount = 10000; // 1回あたりの処理単位数
            // Ceiling division into rounds of 10000: for 25000 rows, 25000 / 10000 = 2 plus 1 for
            // the remainder gives 3 rounds, while 20000 gives exactly 2.
            int quotient = resultObjectCount / splitBkUnitCount + (resultObjectCount % splitBkUnitCount == 0 ? 0 : 1);

            for (int i = 0; i < quotient; i++)
            {
                // Each round uses its own connection and context, disposed at the end of the
                // round, and saves without a transaction of its own. The query re-selects rows
                // still in Wait or Uploading, so rows updated in an earlier round are not picked
                // again unless the new status is itself Wait or Uploading.
                using (var connectionHavingForThisBk = DisposableThreadLocal.Create<SQLiteConnection>(() =>
                {
                    var conn = new SQLiteConnection(_ConnectionString);
                    conn.Open();
                    return conn;
                }))
                {
                    using (var contextForThisBk = new AutoBackupDbContext(connectionHavingForThisBk.Value, false))
                    {
                        var objects = contextForThisBk.BackupFileSystemObjects
                            .Where(x => x.Status == BackupDetailStatus.Wait || x.Status == BackupDetailStatus.Wait || x.Status == BackupDetailStatus.Uploading || x.Status == BackupDetailStatus.Uploading)
                            .Take(splitBkUnitCount)
                            .ToList();

                        foreach (BackupFileSystemObjectModel targetObject in objects)
                        {
                            targetObject.Status = status;
                            targetObject.ErrorStatus = errorStatus;
                            updateTotalCounter++;
                        }

                        contextForThisBk.SaveChanges();
                    }
                }

                GC.Collect();
            }
        }
    }


    /// <summary>
    /// すべてのレコードを削除する
    /// </summary>
    public void ClearAll()
    {
        // Same chunked removal as in RaiseFindBegin, but held under the shared lock and without
        // opening a write session afterwards.
        lock (_locker)
        {
            while (_InvokeDbOperation(_ConnectionString, context => context.BackupFileSystemObjects.Count()) > 0)
            {
                _InvokeDbOperation(
                    _ConnectionString,
                    context =>
                    {
                        List<BackupFileSystemObjectModel> targetFolders = context.BackupFileSystemObjects.Take(_sqliteProcessingDivisionUnit).ToList();
                        context.BackupFileSystemObjects.RemoveRange(targetFolders);
                        context.SaveChanges();
                    }
                );
            }

            GC.Collect();
        }
    }

    /// <summary>
    /// Does nothing; the write session is released by RaiseFindEnd.
    /// </summary>
    public void Dispose()
    {
    }
}
