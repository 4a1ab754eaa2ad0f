/*
 * Deletes, on the server, the objects that a diff-compare repository lists for deletion, then
 * records the result. Each row is marked Deleting and sent to the folder or file delete client.
 * The row ends Deleted on success. A 501 response is retried until the try limit, then the row is
 * marked Failed. Any other error marks the row Failed at once. Cancellation marks rows still
 * Deleting as Failed and flags the history entry. In every case the method then copies counts to
 * the history, writes a CSV and may stamp the source's last deletion date.
 * IsNotThisMonthLastDiffCompareDeleteDate is the month check shared with history correction.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Repositories;
using System.Net;

namespace GalmeRen.Service.Controllers
{
    /// <summary>
    /// 差分削除用のコントローラー
    /// </summary>
    public class DiffCompareDeleteController
    {
        /// <summary>
        /// 501エラー時の最大リトライ回数
        /// </summary>
        private const int MAX_TRY_COUNT = 3;

        /// <summary>
        /// 差分削除の処理を実行する。
        /// </summary>
        /// <param name="injectionModel">共通インジェクションモデル</param>
        /// <param name="diffCompareRepository">差分比較リポジトリ</param>
        /// <param name="individualHistoryModel">個別バックアップ履歴モデル</param>
        /// <param name="clientAutoBackupId">クライアント自動バックアップID</param>
        /// <param name="backupSetting">バックアップ設定モデル</param>
        /// <param name="backupSource">バックアップ元モデル</param>
        /// <param name="connectSetting">接続設定モデル</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <returns>差分削除CSVファイルパス</returns>
        public async Task<string> ExecDeleteAsync(
            CommonInjectionModel injectionModel,
            DiffCompareRepository diffCompareRepository,
            AutoBackupIndividualHistoryModel individualHistoryModel,
            string clientAutoBackupId,
            BackupSettingModel backupSetting,
            BackupSourceModel backupSource,
            CipheredConnectSettingModel connectSetting,
            CancellationToken cancellationToken)
        {
            try
            {
                // Each row returned by GetShouldDeleteObjects is handled by the lambda. An
                // OperationCanceledException escaping ForEachAsync is caught further down.
                await diffCompareRepository.GetShouldDeleteObjects().ForEachAsync(3, async deleteSource =>
                {
                    var tryCount = 0;

                    // The status is saved before the request, so the cancellation handler can find
                    // rows that were in flight.
                    deleteSource.DeleteStatus = DiffCompareDeleteStatus.Deleting;
                    diffCompareRepository.Upsert(deleteSource);

                    while (true)
                    {
                        try
                        {
                            // Counting starts before the call, so the first attempt has tryCount
                            // 1.
                            tryCount++;

                            // IsFolder picks the folder delete client or the file delete client.
                            // Both are given only the object ID.
                            if (deleteSource.IsFolder)
                            {
                                // フォルダ削除
                                var deleteFolderClient = new DeleteSecurityFolderObjectClient(connectSetting.InternetProtocol);
                                await deleteFolderClient.PostAsync(injectionModel, deleteSource.ObjectId);
                            }
                            else
                            {
                                // ファイル削除
                                var deleteClient = new DeleteObjectClient(connectSetting.InternetProtocol);
                                await deleteClient.PostAsync(injectionModel, deleteSource.ObjectId);
                            }

                            // Deleted is recorded only after the request returned without an
                            // exception.
                            deleteSource.DeleteStatus = DiffCompareDeleteStatus.Deleted;
                            diffCompareRepository.Upsert(deleteSource);
                            return;
                        }
                        catch (ApiErrorException exception) when (exception.StatusCode == HttpStatusCode.NotImplemented)
                        {
                            LogSingleton.Instance.Debug($"status501指定削除エラー,tryCount{tryCount},deleteSource.RelativePath:{deleteSource.RelativePath},exception.Message:{exception.Message},exception.StackTrace:{exception.StackTrace}");

                            // Trace: attempts 1 to 3 failing with 501 fall through to a retry. The
                            // 4th failure has tryCount 4, which is above 3, so the row is failed
                            // and left.
                            if (tryCount > MAX_TRY_COUNT)
                            {
                                LogSingleton.Instance.Debug($"リトライ回数上限に到達,削除スキップ,tryCount{tryCount},deleteSource.RelativePath:{deleteSource.RelativePath}");
                                LogSingleton.Instance.Info($"リトライ上限削除スキップ,tryCount{tryCount},FetchPath:{exception.GetFetchPath()}");
                                // リトライ回数が3回を超えた場合はスキップ
                                deleteSource.DeleteStatus = DiffCompareDeleteStatus.Failed;
                                diffCompareRepository.Upsert(deleteSource);
                                return;
                            }

                            // リトライする場合は、ステータスを再度Undoにする
                            deleteSource.DeleteStatus = DiffCompareDeleteStatus.None;
                            // The loop then re-sends at once, with no wait between attempts.
                            diffCompareRepository.Upsert(deleteSource);
                        }
                        catch (Exception exception) when (!(exception is OperationCanceledException && cancellationToken.IsCancellationRequested))
                        {
                            LogSingleton.Instance.Error(exception);
                            LogSingleton.Instance.Debug("予期せぬ例外エラー");
                            // 500エラーもスキップ
                            deleteSource.DeleteStatus = DiffCompareDeleteStatus.Failed;
                            deleteSource.ErrorStatus = DiffCompareDeleteErrorStatus.ETC;
                            diffCompareRepository.Upsert(deleteSource);
                            return;
                        }
                    }
                }, cancellationToken)
                ;
            }
            catch (OperationCanceledException ex)
            {
                LogSingleton.Instance.Debug("差分削除中断");
                LogSingleton.Instance.Error(ex);

                // タスクがキャンセルされた場合の処理
                var currentDeletingObjectList = diffCompareRepository.GetCurrentDeletingObjects();
                foreach (var obj in currentDeletingObjectList)
                {
                    obj.DeleteStatus = DiffCompareDeleteStatus.Failed;
                    diffCompareRepository.Upsert(obj);
                }
                individualHistoryModel.DiffCompareDeleteIsCancelled = true;
            }

            // This runs after normal completion and after cancellation alike. Item1 is the
            // processed file count and Item2 their total size.
            var temp = diffCompareRepository.GetProcessedFilesCountAndSize();
            individualHistoryModel.DeletedFileCount = temp.Item1;
            individualHistoryModel.DeletedFileSize = temp.Item2;

            // The CSV is named from the source folder or drive name and the run's BeginTime.
            var csvPath = diffCompareRepository.WriteCSV(injectionModel.AccountId, FileNameUtil.GetFolderNameOrDriveName(backupSource.BackupSourceFolderName), individualHistoryModel.BeginTime);

            // 前回比較削除処理実行日時を更新
            UpdateLastDiffCompareDeleteDate(backupSetting, backupSource, injectionModel.AccountId);

            return csvPath;
        }

        /// <summary>
        /// 前回比較削除処理実行日時を更新し、保存する。
        /// </summary>
        /// <param name="backupSetting">バックアップ設定モデル</param>
        /// <param name="backupSource">バックアップ元モデル</param>
        /// <param name="accountId">アカウントID</param>
        /// <exception cref="Exception"></exception>
        public static void UpdateLastDiffCompareDeleteDate(BackupSettingModel backupSetting, BackupSourceModel backupSource, string accountId)
        {
            // The monthly check runs before the date is stamped. Once stamped, the source counts
            // as done for the current month, so later runs in that month skip it.
            if ((backupSetting.IsEnableDiffCompareDelete && backupSetting.DiffDeleteTiming == DiffDeleteTimingMode.AutoBackup) ||
                            (backupSetting.IsEnableDiffCompareDelete
                            && backupSetting.DiffDeleteTiming == DiffDeleteTimingMode.Monthly
                            && DiffCompareDeleteController.IsNotThisMonthLastDiffCompareDeleteDate(backupSource)))
            {
                // 「バックアップ終了の一か月に一回削除」の場合に、LastDiffCompareDeleteDateの更新及び書き込みを行う。
                backupSource.LastDiffCompareDeleteDate = DateTime.Now;
                // Only backupSetting is saved, so the new date persists only through that model. A
                // save error is logged and rethrown, and ExecDeleteAsync then ends with that
                // exception instead of returning the CSV path.
                var repo = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();

                try
                {
                    repo.SaveDefault(backupSetting, accountId);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// 前回比較削除実行年月が、今月の年月と異なっているか否かを判定する。
        /// </summary>
        /// <param name="backupSource">バックアップ元モデル</param>
        /// <returns>
        /// true  ... 異なっている<br />
        /// false ... 等しい
        /// </returns>
        public static bool IsNotThisMonthLastDiffCompareDeleteDate(BackupSourceModel backupSource)
        {
            // Year and month are packed as a yyyyMM number, and day and time are ignored. For
            // example, year 2 and month 7 give 207. A LastDiffCompareDeleteDate left at DateTime's
            // default (year 1, month 1) gives 101, so it never matches the current month.
            var nowYearMonth = int.Parse($"{DateTime.Now.Year:0000}{DateTime.Now.Month:00}");
            var lastYearMonth = int.Parse($"{backupSource.LastDiffCompareDeleteDate.Year:0000}{backupSource.LastDiffCompareDeleteDate.Month:00}");

            return nowYearMonth != lastYearMonth;
        }
    }
}
