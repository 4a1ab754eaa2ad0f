/*
 * Walks a folder tree depth-first and records every folder and file it reaches in the
 * backup-source repository, with its timestamp, size, hidden flag and a status. The public entry
 * point copies the scan options into fields, brackets the walk with the repository's find-begin
 * and find-end notifications, and starts the recursive method at the root. The recursive method
 * adds a record for its own folder, descends into subfolders, then adds its files. Access failures
 * are recorded as Incomplete/NoAuthority entries and logged rather than stopping the scan. Only a
 * missing root folder is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Service.Repositories;

namespace GalmeRen.Service.Utils;

public class FileSystemObjectFinder
{
    /// <summary>
    /// Scan options and the target repository, set at the start of each scan and read by every
    /// level of the recursion instead of being passed down. A later call overwrites them.
    /// </summary>
    internal ToolSettingModel _toolSetting = null!;
    internal IEnumerable<string> _excludeExtList = null!;
    internal IBackupSourceRepository _repository = null!;
    internal bool _isEnableDirectlyUnderTheFolder = false;
    internal bool _isEnableHidden = false;

    /// <summary>
    /// Runs the whole scan synchronously: the recursive walk has no awaits, so RaiseFindEnd fires
    /// only after the full tree has been visited. If the root is missing, the
    /// DirectoryNotFoundException escapes before RaiseFindEnd is raised.
    /// </summary>
    public async Task CreateFileSystemObjectListRecursive(string basePath,
        ToolSettingModel toolSetting,
        bool isEnableDirectlyUnderTheFolder,
        bool isEnableHidden,
        IBackupSourceRepository backupSourceRepository,
        IEnumerable<string> excludeExtList,
        CancellationToken cancellationToken)
    {
        _toolSetting = toolSetting;
        _repository = backupSourceRepository;
        _excludeExtList = excludeExtList;
        _isEnableDirectlyUnderTheFolder = isEnableDirectlyUnderTheFolder;
        _isEnableHidden = isEnableHidden;
        RamPerformanceMonitorSingleton.Instance.RecordPerformance("フォルダファイル一覧探索開始");
        
        // ThreadPool の最大スレッド数（ワーカースレッドと I/O スレッド）を設定
        System.Threading.ThreadPool.SetMaxThreads(workerThreads: 200, completionPortThreads: 200);

        
        _repository.RaiseFindBegin();
        // isRoot is true only here, so only the root's absence is treated as a hard error.
        _CreateFileSystemObjectListRecursiveAsync(cancellationToken,
            basePath,
            BackupDetailErrorStatus.None,
            isRoot: true);
        RamPerformanceMonitorSingleton.Instance.RecordPerformance("フォルダファイル一覧探索終了直後 (Teardown処理前)");
        _repository.RaiseFindEnd();
        RamPerformanceMonitorSingleton.Instance.RecordPerformance("フォルダファイル一覧探索終了 (Teardown処理後)");
    }

    /// <summary>
    /// Records one folder and then its contents. parentDirErrorStatus carries a NoAuthority mark
    /// down the tree, so everything below a flagged folder is also stored as
    /// Incomplete/NoAuthority. isDirErrorfound collects access failures among this folder's direct
    /// children so a summary error is logged once at the end.
    /// </summary>
    private void _CreateFileSystemObjectListRecursiveAsync(CancellationToken cancellationToken,
        string basePath, 
        BackupDetailErrorStatus parentDirErrorStatus, 
        bool isRoot = false)
    {
        DirectoryInfo? dirInfo = null;
        bool isDirErrorfound = false;
        BackupDetailStatus status = BackupDetailStatus.Wait;
        BackupDetailErrorStatus errorStatus = BackupDetailErrorStatus.None;
        // A flagged parent flags this folder too; the same status is then passed on to subfolders
        // and copied onto files.
        if (parentDirErrorStatus == BackupDetailErrorStatus.NoAuthority)
        {
            status = BackupDetailStatus.Incomplete;
            errorStatus = BackupDetailErrorStatus.NoAuthority;
        }

        bool isNoAuthority = false;

        try
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            dirInfo = new DirectoryInfo(basePath);
            if (!dirInfo.Exists)
            {
                throw new DirectoryNotFoundException($"バックアップ元フォルダが見つかりませんでした。:[{basePath}]");
            }

            // 隠しフォルダ.ファイルを除外設定していたら、隠しフォルダはそれ以上探索しない
            if (_isEnableHidden == false && dirInfo.IsHidden())
            {
                LogSingleton.Instance.Debug($"処理対象外(隠しフォルダ),パス:{basePath}");
                return;
            }

            // 隠しフォルダ
            if (System.IO.Path.GetFileName(basePath).StartsWith(".")) // UNIX形式の隠しフォルダ
            {
                status = BackupDetailStatus.Incomplete;
                errorStatus = BackupDetailErrorStatus.NoAuthority;

                LogSingleton.Instance.Error(MessagesForUsers.E_PROB0100_090005__バックアップ元設定__フォルダ名不正.GenerateMessage() +
                                            $"　filepath:[{dirInfo.FullName}]");
            }

            _repository.Add(new BackupFileSystemObjectModel
            {
                ObjectFullPath = Path.GetFullPath(basePath),
                IsFolder = true,
                LastUpdatedAt = dirInfo!.LastWriteTime,
                FileSize = 0,
                IsHidden = dirInfo.IsHidden(),
                IsNoAuthority = isNoAuthority,
                IsTarget = true,
                Status = status,
                ErrorStatus = errorStatus
            }); // 親フォルダを追加
        }
        catch (DirectoryNotFoundException e)
        {
            // A missing root aborts the scan. A missing subfolder, for example one deleted after
            // its parent was listed, just has any record at its path removed and is skipped.
            if (isRoot)
            {
                throw;
            }

            _repository.Delete(Path.GetFullPath(basePath));
            LogSingleton.Instance.Debug(e); // ルートフォルダ入力エラーは検知できる
            return;
        }
        catch (UnauthorizedAccessException e)
        {
            LogSingleton.Instance.Debug(e);
            // The folder is recorded with the current time, because its own timestamp could not be
            // read. Setting this flag skips both the subfolder and file listing below.
            isNoAuthority = true;
            _repository.Add(new BackupFileSystemObjectModel
            {
                ObjectFullPath = Path.GetFullPath(basePath),
                IsFolder = true,
                LastUpdatedAt = DateTime.Now,
                FileSize = 0,
                IsHidden = false,
                IsNoAuthority = true,
                IsTarget = true,
                Status = status,
                ErrorStatus = errorStatus
            }); // 親フォルダを追加
        }
        catch (OperationCanceledException e)
        {
            LogSingleton.Instance.Debug(e);
            throw;
        }
        catch (Exception e)
        {
            LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない.GenerateMessage() +
                                        $" path:[{basePath}]");
            LogSingleton.Instance.Error(e);
            return;
        }

        if (isNoAuthority) // 親フォルダがアクセス不許可ならば、それ以上探索しない
        {
            LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない.GenerateMessage() +
                                        $"　path:[{dirInfo!.FullName}]");
            string errorMessage = $"{MessagesForUsers.E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在.Message()} filepath:{basePath}";
            LogSingleton.Instance.Error(errorMessage);
        }
        else
        {
            // オプションにより探索しない場合
            // 親が隠しフォルダだったら、それ以下も除外するため、探索をやめる
            if (_isEnableDirectlyUnderTheFolder
                || (_isEnableHidden == false && null != dirInfo && dirInfo!.IsHidden()))
            {
                // 探索しない
            }
            else
            {
                // サブディレクトリを再帰的に探索
            
                try
                {
                    string[] subDirs = Directory.GetDirectories(basePath);

                    // システムエラーが起こりうる場所
                    foreach (string subDir in subDirs)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        // Reset for each subfolder, so one failure does not mark its siblings.
                        isNoAuthority = false;
                        try
                        {
                            DirectoryInfo subDirInfo = new DirectoryInfo(subDir);
                            if(_isEnableHidden == false && new DirectoryInfo(subDir).IsHidden())
                            {
                                LogSingleton.Instance.Debug($"処理対象外(隠しフォルダ),パス:{subDir}");
                                continue;
                            }
                            // Passes this folder's errorStatus, not the parent's, so a NoAuthority
                            // mark set here, for example by the dot-name rule, reaches all
                            // descendants.
                            _CreateFileSystemObjectListRecursiveAsync(cancellationToken, subDir, errorStatus);
                        
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return;
                            }
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            LogSingleton.Instance.Debug(e);
                            isNoAuthority = true;
                        }
                        catch (DirectoryNotFoundException e)
                        {
                            LogSingleton.Instance.Debug(e);
                        }

                        if (isNoAuthority)
                        {
                            // Only an UnauthorizedAccessException escaping the recursive call
                            // counts toward this folder's summary error.
                            isDirErrorfound = true;
                        }
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    if (isRoot)
                    {
                        throw;
                    }

                    _repository.Delete(Path.GetFullPath(basePath));
                    LogSingleton.Instance.Debug(e); // ルートフォルダ入力エラーは検知できる
                    return;
                }
                catch (UnauthorizedAccessException e)
                {
                    LogSingleton.Instance.Debug(e);
                    // When the subfolder list cannot be read, the record added earlier is replaced
                    // by a NoAuthority one. The return also skips this folder's files.
                    _repository.Delete(Path.GetFullPath(basePath));
                    _repository.Add(new BackupFileSystemObjectModel
                    {
                        ObjectFullPath = Path.GetFullPath(basePath),
                        IsFolder = true,
                        LastUpdatedAt = DateTime.Now,
                        FileSize = 0,
                        IsHidden = false,
                        IsNoAuthority = true,
                        IsTarget = true,
                        Status = BackupDetailStatus.Incomplete,
                        ErrorStatus = BackupDetailErrorStatus.NoAuthority
                    }); // 親フォルダを追加
                    LogSingleton.Instance.Error(MessagesForUsers.E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在.GenerateMessage() +
                                                $"　path:[{dirInfo!.FullName}]");
                    return;
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Debug(e);
                    _repository.Delete(Path.GetFullPath(basePath));
                    _repository.Add(new BackupFileSystemObjectModel
                    {
                        ObjectFullPath = Path.GetFullPath(basePath),
                        IsFolder = true,
                        LastUpdatedAt = DateTime.Now,
                        FileSize = 0,
                        IsHidden = false,
                        IsNoAuthority = true,
                        IsTarget = true,
                        Status = BackupDetailStatus.Incomplete,
                        ErrorStatus = BackupDetailErrorStatus.NoAuthority
                    }); // 親フォルダを追加
                    LogSingleton.Instance.Error(MessagesForUsers.E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在.GenerateMessage() +
                                                $" path:[{dirInfo!.FullName}]");
                    return;
                }
            }

            try
            {
                // ファイル一覧取得
                string[] files = Directory.GetFiles(basePath);

                foreach (string file in files)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Fallback values, kept if reading the file's details throws before they are
                    // overwritten.
                    DateTime lastUpdatedAt = DateTime.Now;
                    long fileSize = 0;
                    bool isFileHidden = false;
                    isNoAuthority = false;
                    BackupDetailStatus fileStatus = BackupDetailStatus.Wait;
                    BackupDetailErrorStatus fileErrorStatus = BackupDetailErrorStatus.None;
                    // Files inherit their folder's NoAuthority mark, just as subfolders do.
                    if (errorStatus == BackupDetailErrorStatus.NoAuthority)
                    {
                        fileStatus = BackupDetailStatus.Incomplete;
                        fileErrorStatus = BackupDetailErrorStatus.NoAuthority;
                    }

                    try
                    {
                        FileInfo fileInfo = new FileInfo(file);
                        lastUpdatedAt = fileInfo.LastWriteTime;
                        fileSize = fileInfo.Length;
                        isFileHidden = fileInfo.IsHidden();

                        // The extension is lowercased and its leading dot trimmed before an exact
                        // match, so "Report.PDF" becomes "pdf". List entries must therefore be
                        // lowercase and dot-free to match. A matching file is still recorded, but
                        // as NotApplicable.
                        if (_excludeExtList.Any(x => fileInfo.Extension.ToLower().TrimStart('.') == x))
                        {
                            fileStatus = BackupDetailStatus.NotApplicable;
                        }

                        // Hidden files are left out unless hidden items are enabled. They are only
                        // logged, and no record is added.
                        if (_isEnableHidden == true || fileInfo.IsHidden() == false)
                        {
                            _repository.Add(new BackupFileSystemObjectModel
                            {
                                ObjectFullPath = Path.GetFullPath(file),
                                IsFolder = false,
                                LastUpdatedAt = lastUpdatedAt,
                                FileSize = fileSize,
                                IsHidden = isFileHidden,
                                IsNoAuthority = isNoAuthority,
                                IsTarget = true,
                                Status = fileStatus,
                                ErrorStatus = fileErrorStatus
                            });
                        }
                        else
                        {
                            LogSingleton.Instance.Debug($"処理対象外(隠しファイル),パス:{Path.GetFullPath(file)}");
                        }
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        LogSingleton.Instance.Debug(e);
                        isNoAuthority = true;
                        // The file is still recorded, with IsNoAuthority set, using whatever
                        // details were read before the failure.
                        _repository.Add(new BackupFileSystemObjectModel
                        {
                            ObjectFullPath = Path.GetFullPath(file),
                            IsFolder = false,
                            LastUpdatedAt = lastUpdatedAt,
                            FileSize = fileSize,
                            IsHidden = isFileHidden,
                            IsNoAuthority = true,
                            IsTarget = true,
                            Status = fileStatus, 
                            ErrorStatus = fileErrorStatus
                        });
                    }
                    catch (FileNotFoundException e)
                    {
                        // The file disappeared between the listing and the read, so no record is
                        // added.
                        LogSingleton.Instance.Debug(e); // 生成直後に消えるパターンがある、生成時にすでに存在しない場合
                        continue;
                    }
                    catch (Exception e)
                    {
                        LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない.GenerateMessage() +
                                                    $" path:[{Path.GetFullPath(file)}]");
                        LogSingleton.Instance.Error(e);
                        continue;
                    }

                    // Logs the per-file error and flags this folder so the summary error is also
                    // logged.
                    if (isNoAuthority) // ファイルアクセス不許可ならば、探索しない
                    {
                        LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない.GenerateMessage() +
                                                    $"　path:[{Path.GetFullPath(file)}]");
                        string errorMessage =
                            $"{MessagesForUsers.E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在.Message()} filepath:{Path.GetFullPath(file)}";
                        LogSingleton.Instance.Error(errorMessage);
                        isDirErrorfound = true;
                        continue;
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                LogSingleton.Instance.Debug(e);
                throw;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Debug(e);
                // Failing to list files replaces the folder's record with a NoAuthority one, like
                // a failed subfolder listing.
                _repository.Delete(Path.GetFullPath(basePath));
                _repository.Add(new BackupFileSystemObjectModel
                {
                    ObjectFullPath = Path.GetFullPath(basePath),
                    IsFolder = true,
                    LastUpdatedAt = DateTime.Now,
                    FileSize = 0,
                    IsHidden = false,
                    IsNoAuthority = true,
                    IsTarget = true,
                    Status = BackupDetailStatus.Incomplete,
                    ErrorStatus = BackupDetailErrorStatus.NoAuthority
                }); // 親フォルダを追加
                LogSingleton.Instance.Error(MessagesForUsers.E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在.GenerateMessage() +
                                            $" path:[{basePath}]");
                return;
            }
        }

        // One summary error per folder, however many children failed.
        if (isDirErrorfound)
        {
            string errorMessage = MessagesForUsers.E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在.Message();
            LogSingleton.Instance.Error(errorMessage);
        }
    }
}
