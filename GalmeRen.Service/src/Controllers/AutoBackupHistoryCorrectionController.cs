/*
 * Repairs the latest auto-backup run in the account's history after an unclean stop, and returns
 * the entries it repaired. It loads the history and the backup settings. If the settings file is
 * missing or cannot be deserialized, it writes default settings and reads them back. It then walks
 * the individual entries of the most recent run, by BeginTime. Entries left waiting, running or
 * paused, and incomplete ones that still have unexecuted files, are marked Incompleted. Their
 * counts are rebuilt from each source's AutoBackupStatuses.sqlite through
 * _AggregateIndividualHistoryFromResult and Aggregate. Entries stopped in preparation get one
 * interruption without opening the database. The whole history list is saved back at the end.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using SQLitePCL;
using GalmeRen.Service.Container;
using GalmeRen.Service.Repositories;
using System.Data.SQLite;

namespace GalmeRen.Service.Controllers;

/// <summary>
/// 自動バックアップ履歴の補正クラス
/// </summary>
public class AutoBackupHistoryCorrectionController
{
    /// <summary>
    /// 自動バックアップ履歴のデータ補正をする。
    /// </summary>
    /// <param name="accountId">アカウント情報</param>
    /// <param name="notifySetting">アプリ設定情報</param>
    /// <param name="connectSetting">接続情報情報</param>
    /// <returns>自動バックアップ実行完了通知対象の履歴リスト</returns>
    public async Task<List<DataCorrectList>> ExecCorrectionAsync(string accountId, CipheredNotifySettingModel notifySetting, CipheredConnectSettingModel connectSetting)
    {
        // This list is filled inside the Task.Run body and returned only after that body has
        // finished.
        var dataItems = new List<DataCorrectList>();

        await Task.Run(() =>
        {
            var rep = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            // The history is loaded outside the try below, so a failure here is not handled in
            // this method and fails the returned task.
            var historyList = rep.LoadDefault(accountId);

            var repoBs = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSetting = new BackupSettingModel();

            try
            {
                // A missing or unreadable settings file is replaced by a saved default model and
                // read back, so the loop always has a settings object. The re-read is not itself
                // guarded. Any other load error is logged and rethrown, which aborts the whole
                // correction before any history is saved.
                backupSetting.Copy(repoBs.LoadDefault(accountId));
            }
            catch (FileNotExistException fileNotExistEx)
            {
                LogSingleton.Instance.Error(fileNotExistEx);
                repoBs.SaveDefault(new BackupSettingModel(), accountId);
                backupSetting.Copy(repoBs.LoadDefault(accountId));
            }
            catch (MessagePackSerializationException mpseEx)
            {
                LogSingleton.Instance.Error(mpseEx);
                repoBs.SaveDefault(new BackupSettingModel(), accountId);
                backupSetting.Copy(repoBs.LoadDefault(accountId));
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // With an empty history list there is nothing to correct.
            var history = historyList.Models.OrderByDescending(x => x.BeginTime).FirstOrDefault();
            // Returning here also skips the save at the end, so nothing is written for an account
            // without history.
            if (history is null) return;

            var dataCorrectList = new DataCorrectList();

            // Only the newest run is corrected. Older runs in historyList are saved back
            // unchanged.
            foreach (var individualHistory in history.Models)
            {
                try
                {
                    switch (individualHistory.Status)
                    {
                        // 実行途中で止まった履歴（待機中・実行中・一時停止）と未完了の履歴を集計し直す。完了した履歴はそのまま
                        case BackupHistoryStatus.Waiting:
                        case BackupHistoryStatus.Incompleted:
                        case BackupHistoryStatus.Paused:
                        case BackupHistoryStatus.Pausing:
                        case BackupHistoryStatus.Running:
                            // An Incompleted entry with no unexecuted files is treated as a
                            // finished run. Breaking out leaves it untouched and keeps it out of
                            // the returned list.
                            if (individualHistory.Status == BackupHistoryStatus.Incompleted &&
                                individualHistory.NotExecutedCount == 0)
                            {
                                // 正常に実行終了してるとみなす
                                break;
                            }

                            // Entries that stopped while active read the current statuses. An
                            // already-Incompleted entry switches to the previous set below.
                            AutoBackupStatusesRepositoryType repositoryType = AutoBackupStatusesRepositoryType.Current;

                            if (individualHistory.Status == BackupHistoryStatus.Incompleted)
                            {
                                // 状態が不完全(不正な終了の可能性あり)であれば、Previousのテーブルから削除する必要はないので処理方式変更
                                repositoryType = AutoBackupStatusesRepositoryType.Previous;
                            }

                            // Status is set before aggregation on purpose. Aggregate turns a run
                            // with no objects into NotExecute unless the status is already
                            // Incompleted, so this keeps corrected runs marked incomplete.
                            individualHistory.Status = BackupHistoryStatus.Incompleted;
                            // The entry is matched to its source by ClientAutoBackupId. If the
                            // source is no longer in the settings, the entry is still marked
                            // Incompleted and returned, but its counts are not rebuilt.
                            var backupSource = backupSetting.BackupSourceList.Where(x => x.ClientAutoBackupId == individualHistory.ClientAutoBackupId).FirstOrDefault();
                            if (backupSource is not null)
                            {
                                LogSingleton.Instance.Debug($"データ補正実行,バックアップ元:{backupSource.BackupSourceFolderFullPath},自動バックアップID:{backupSource.ClientAutoBackupId},GUID:{individualHistory.GroupId}");
                                // This throws FileNotFoundException when the status database is
                                // missing. The catch below logs it; the entry keeps the
                                // Incompleted status set above and is saved, but it is not added
                                // to the returned list.
                                _AggregateIndividualHistoryFromResult(accountId, backupSource, individualHistory, repositoryType, backupSetting);

                                if (individualHistory.NotExecutedCount > 0)
                                {
                                    // 未実行ファイルあり => 電停にコード流用 + 終了日付を変更
                                    LogSingleton.Instance.Debug("未実行ファイルあり");
                                    // Whatever Aggregate left as not executed is reported as
                                    // interruptions instead, overwriting the interruption count
                                    // Aggregate read. For example, 5 unexecuted files become
                                    // PowerOffInterruptionStatusCount 5 and NotExecutedCount 0.
                                    individualHistory.PowerOffInterruptionStatusCount = individualHistory.NotExecutedCount;
                                    individualHistory.EndTime = new DateTime(1, 1, 1).ToLocalTime(); // プロパティのデフォルト値
                                    individualHistory.NotExecutedCount = 0;
                                }
                            }

                            // Each repaired entry is returned as its GroupId and
                            // ClientAutoBackupId pair, the list used for the completion notice.
                            dataCorrectList = new DataCorrectList()
                            {
                                Guid = individualHistory.GroupId,
                                ClientAutoBackupId = individualHistory.ClientAutoBackupId
                            };
                            dataItems.Add(dataCorrectList);
                            break;
                        // 準備中で止まった履歴は状態のデータベースを開かず、中断1件とする
                        case BackupHistoryStatus.Preparationing:
                            LogSingleton.Instance.Debug("未実行履歴あり");
                            individualHistory.Status = BackupHistoryStatus.Incompleted;
                            individualHistory.PowerOffInterruptionStatusCount = 1;
                            individualHistory.EndTime = new DateTime(1, 1, 1).ToLocalTime(); // プロパティのデフォルト値
                            // No status database is opened for this case, so the entry is returned
                            // with only the fixed values set above.
                            dataCorrectList = new DataCorrectList()
                            {
                                Guid = individualHistory.GroupId,
                                ClientAutoBackupId = individualHistory.ClientAutoBackupId
                            };
                            dataItems.Add(dataCorrectList);
                            break;
                    }
                }
                // 処理を継続する必要があるため、どの例外であれ握りつぶす
                catch (Exception ex)
                {
                    // Changes made to the entry before the exception stay on it and are saved with
                    // the list. The loop continues with the next entry.
                    LogSingleton.Instance.Error(ex);
                }
            }
            // The whole list is written, including entries the switch left untouched.
            rep.SaveDefault(historyList, accountId);
        });
        return dataItems;
    }

    /// <summary>
    /// AutoBackupStatuses.sqliteから自動バックアップ履歴を集計し、個別自動バックアップに入力する。
    /// </summary>
    /// <param name="accountId">アカウント情報</param>
    /// <param name="backupSource">バックアップ元情報</param>
    /// <param name="individualHistory">自動バックアップ個別自動バックアップ履歴</param>
    /// <param name="repositoryType">リポジトリの種類</param>
    internal void _AggregateIndividualHistoryFromResult(string accountId, BackupSourceModel backupSource, AutoBackupIndividualHistoryModel individualHistory, AutoBackupStatusesRepositoryType repositoryType, BackupSettingModel backupSettingModel)
    {
        SQLitePCL.raw.SetProvider(new SQLite3Provider_sqlite3());
        SQLitePCL.raw.sqlite3_config(2); // SQLITE_CONFIG_MULTITHREADで並列処理可能

        // The status database lives per company code, account and backup ID under the local base
        // folder.
        var dbPath = Path.Combine(
            CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,
            OEMCompanySingleton.Instance.LoadCompanyCode(),
            accountId,
            individualHistory.ClientAutoBackupId,
            "AutoBackupStatuses.sqlite");

        // A missing database stops the method before any history field is changed by it.
        if (!File.Exists(dbPath)) throw new FileNotFoundException(dbPath);

        // One connection string, using WAL journaling and ReadCommitted, is shared by the status
        // repository and the diff-compare repository below.
        var builder = new SQLiteConnectionStringBuilder
        {
            DataSource = dbPath,
            JournalMode = SQLiteJournalModeEnum.Wal,
            DefaultIsolationLevel = System.Data.IsolationLevel.ReadCommitted,
        };

        // The repository type travels in the container and selects whether the current or the
        // previous statuses are read.
        var dbContainer = new AutoBackupStatusesForSQLiteContainer()
        {
            ConnectionString = builder.ConnectionString,
            AccountId = accountId,
            ClientAutoBackupId = individualHistory.ClientAutoBackupId,
            BackupSourceFolderFullPath = backupSource.BackupSourceFolderFullPath,
            RepositoryType = repositoryType,
        };

        using (var repository = AutoBackupStatusesBySQLiteRepository.Create(dbContainer))
        {
            // The count returned here decides which branch follows. It is also the only value read
            // from the database when that count is zero for a current run.
            var untreatedCount = repository.UpdateUntreatedToIncomplete();

            // 実行中、実行前処理を予定してたケースでまだ処理が始まっていなければ 強制終了(異常)とみなす
            if (repositoryType == AutoBackupStatusesRepositoryType.Current && untreatedCount == 0)
            {
                // 強制終了(異常)
                LogSingleton.Instance.Debug("異常終了履歴あり");
                // In this branch Aggregate, the error CSV and UpdatePrevious are all skipped, so
                // the entry keeps its earlier counts plus one interruption.
                individualHistory.Status = BackupHistoryStatus.Incompleted;
                individualHistory.PowerOffInterruptionStatusCount = 1;
                individualHistory.EndTime = new DateTime(1, 1, 1).ToLocalTime(); // プロパティのデフォルト値
            }
            else
            {
                // Aggregate stamps EndTime with the current time. For a current run that still had
                // untreated rows, the next step resets it to the default value.
                Aggregate(repository, individualHistory);

                if (repositoryType == AutoBackupStatusesRepositoryType.Current && untreatedCount > 0)
                {
                    // 未実行ファイルあり => 終了日付を変更
                    LogSingleton.Instance.Debug("未実行ファイルあり");
                    individualHistory.EndTime = new DateTime(1, 1, 1).ToLocalTime(); // プロパティのデフォルト値
                }

                // An error CSV is written only when at least one error row exists, and its path is
                // stored on the entry.
                var errorCount = repository.GetErrorCount();

                if (errorCount > 0)
                {
                    var csvPath = repository.WriteCSV(accountId, FileNameUtil.GetFolderNameOrDriveName(backupSource.BackupSourceFolderName), individualHistory.BeginTime);
                    individualHistory.ErrorCSVPath = csvPath;
                }

                if (repositoryType == AutoBackupStatusesRepositoryType.Current)
                {
                    // Previous削除処理は件数を使用した後に実行する(前回比較も件数取得後)
                    repository.UpdatePrevious();
                }
            }
        }

        // IAutoBackupStatusRepositoryをusing外にして、外出しにすればしっかり取得できる(フラグ制御処理の関係で外出ししてます)
        if ((backupSettingModel.IsEnableDiffCompareDelete && backupSettingModel.DiffDeleteTiming == DiffDeleteTimingMode.AutoBackup) ||
            (backupSettingModel.IsEnableDiffCompareDelete
            && backupSettingModel.DiffDeleteTiming == DiffDeleteTimingMode.Monthly
            && DiffCompareDeleteController.IsNotThisMonthLastDiffCompareDeleteDate(backupSource)))
        {
            // This runs after the status repository is disposed, on the same database. The
            // condition matches the one in UpdateLastDiffCompareDeleteDate, so deletion results
            // are attached exactly when a deletion would have been due.
            using (DiffCompareRepository diffRepo = DiffCompareRepository.Create(builder.ConnectionString, false, false))
            {
                // Both values and the CSV path come from the diff-compare records already in the
                // database. Nothing is deleted here.
                var (count, size) = diffRepo.GetProcessedFilesCountAndSize();
                individualHistory.DeletedFileCount = count;
                individualHistory.DeletedFileSize = size;
                var csvPath = diffRepo.WriteCSV(accountId, FileNameUtil.GetFolderNameOrDriveName(backupSource.BackupSourceFolderName), individualHistory.BeginTime);
                individualHistory.DeleteCSVPath = csvPath;
            }
        }
    }

    /// <summary>
    /// バックアップ集計
    /// </summary>
    /// <param name="repository">拡張ステータスリポジトリ</param>
    /// <param name="individualHistory">個別バックアップ履歴～バックアップ集計</param>
    public void Aggregate(IAutoBackupStatusesRepository repository, AutoBackupIndividualHistoryModel individualHistory)
    {
        // Fills one individual history entry from a status repository: end time, totals, overall
        // status and one count per error kind.
        LogSingleton.Instance.Debug("バックアップ履歴集計開始");
        // Callers that need a different end time must overwrite it after this call, as
        // _AggregateIndividualHistoryFromResult does.
        individualHistory.EndTime = DateTime.Now;
        individualHistory.TotalObjectCount = repository.GetAllObjectCount();
        individualHistory.TotalFileSize = repository.GetUploadObjectFileSize();

        // The per-kind counts are set only when objects exist. Otherwise the entry keeps whatever
        // counts it already had.
        if (repository.GetAllObjectCount() > 0)
        {
            LogSingleton.Instance.Debug("バックアップ対象ファイル有り");
            // The overall status comes from the repository's status summary, replacing any status
            // the caller set.
            individualHistory.SetStatusFromBackupDetailStatus(repository.GetStatusSummary());

            // 完了件数
            individualHistory.CompletedStatusCount = repository.GetCompletedCount();
            // 差分なし件数
            individualHistory.NoDifferenceStatusCount = repository.GetNoDifferenceCount();
            // 途中キャンセル件数
            individualHistory.CancelledStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.Cancel);
            // キャパオーバー件数
            individualHistory.CapacityShortageStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.CapacityShortage);
            // 使用禁止文字列エラー件数
            individualHistory.ProhibitedCharacterStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.ProhibitedCharacters);
            // 権限なしエラー件数
            individualHistory.NoAuthorityStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.NoAuthority);
            // 通信エラー件数
            individualHistory.CommunicationErrorStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.CommunicationError);
            // 容量2GB超過エラー件数
            individualHistory.MemoryShortageStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.OutOfMemory);
            // パス長エラー件数
            individualHistory.PathLengthTooLongStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.PathLengthTooLong);
            // 電停件数
            individualHistory.PowerOffInterruptionStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.PowerOffInterruption);
            // ファイルサイズオーバー件数
            individualHistory.FileSizeOverStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.FileSizeOver);
            // 端末認証アクセス制限件数
            individualHistory.TerminalAuthAccessRestrictStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.TerminalAuthAccessRestrict);
            // 予期せぬその他エラー
            individualHistory.UnexpectedErrorStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.ETC);
            // 未実行件数
            individualHistory.NotExecutedCount = repository.GetNotExecutedCount();
            // フォルダ作成エラー
            individualHistory.FolderCreateErrorStatusCount = repository.GetErrorCount(BackupDetailErrorStatus.FolderCreateError);
        }
        else
        {
            LogSingleton.Instance.Debug("バックアップ対象ファイル無し");
            // バックアップ対象ファイルが一つも無いとき(異常終了ではない場合のみ)はスキップにする
            if (individualHistory.Status != BackupHistoryStatus.Incompleted)
            {
                // In the correction flow the status is already Incompleted here, so a run with no
                // objects stays incomplete rather than skipped.
                individualHistory.Status = BackupHistoryStatus.NotExecute;
            }
        }

        return;
    }

    /// <summary>
    /// データ補正済の履歴一覧作成メソッドの戻り値格納用
    /// </summary>
    public class DataCorrectList
    {
        /// <summary>
        /// Identifies one corrected entry by its run GroupId and its auto-backup ID.
        /// </summary>
        public Guid Guid { get; set; }

        public string ClientAutoBackupId { get; set; }
    }
}
