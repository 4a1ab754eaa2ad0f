/*
 * Handles individual client requests for the Worker background service. These cover manual backup,
 * image-authenticated login, logout, deleting and restoring file lists with cancellation, status
 * queries, network drive and IPv6 checks, the hosts update and host shutdown. Most request methods
 * first make sure a session exists through _ExecLoginAsync, then load the settings files through
 * the repository factory, then hand the work to a controller. They share mutable Worker state:
 * _injectionModel carries account, terminal and session ids between calls, and
 * _accountConnectSetting is refreshed from the connect settings file. Flags such as
 * _hasNotExecutedDuringSleep and _mailErrCount are read and then reset, so each value is reported
 * once.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Controllers;
using GalmeRen.Service.Controllers.Delete;
using GalmeRen.Service.Controllers.Restore;
using GalmeRen.Service.Utils;
using Google.Protobuf.WellKnownTypes;
using MessagePack;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using static GalmeRen.Core.Utils.LogSingleton;


namespace GalmeRen.Service
{
    /// <summary>
    /// サービス
    /// </summary>
    public partial class Worker : BackgroundService
    {
        /// <summary>
        /// 手動バックアップ実行
        /// </summary>
        /// <param name="request">リクエスト</param>
        /// <returns>結果</returns>
        private async Task<AutoBackupCommanderResult> ExecManualAutoBackupAsync(ManualRequest request)
        {
            // The result starts with default values, and every return path below sets IsAccepted
            // and ErrorCode explicitly.
            var result = new AutoBackupCommanderResult();

            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            BackupSettingModel? backupSetting = null;

            // The settings load below reads the account id from _accountConnectSetting, so login
            // runs first when no session exists; exceptions from this login are not caught here
            // and reach the caller.
            if (!_IsLogin())
            {
                await _ExecLoginAsync(null, null);
            }

            try
            {
                // On a missing or corrupt file, a fresh default model is saved so the next request
                // finds a readable file. backupSetting stays null in both cases, and the request
                // is later rejected with NotExistRequestClientAutoBackupId.
                try
                {
                    // バックアップ対象は常にデフォルト
                    backupSetting = backupSettingRepository.LoadDefault(_accountConnectSetting!.UncipheredLoggedInAccountId);
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);

                    // ファイルがない場合は作成しておく
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting!.UncipheredLoggedInAccountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);

                    // 壊れた設定ファイルを無視して新規保存
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting!.UncipheredLoggedInAccountId);
                }
                catch (Exception)
                {
                    // Any other exception is passed to the outer handler, which logs it and
                    // rethrows it unchanged.
                    throw;
                }
            }
            catch (Exception ex)
            {
                // This outer handler also catches failures of SaveDefault inside the two recovery
                // branches, so those are logged before propagating.
                LogSingleton.Instance.Error(ex);

                throw;
            }

            // A missing connect settings file is not recreated here, unlike the backup settings.
            // The request is rejected with SettingFileFraud because the protocol and account
            // entries it holds are needed for the session check below.
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting;
            try
            {
                connectSetting = connectSettingRepository.LoadDefault("");
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);

                // ファイルがない場合は手動バックアップ不可
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.SettingFileFraud;
                result.IsAccepted = false;
                return result;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);

                // 予期せぬ致命的エラー
                throw;
            }

            // When a session exists, the account entry and terminal auth id are taken from the
            // freshly loaded file, so the session check sends current values.
            if (_IsLogin())
            {
                _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
            }

            // The client is chosen by the protocol stored in the connect settings and is disposed
            // once the retry block finishes.
            using (var loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol))
            {
                // The session check goes through the shared retry helper with arguments 3 and 5.
                // Each successful response overwrites the session id in _injectionModel, which the
                // diff comparison below then carries.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    var response = await loginSessionCheckClient.GetAsync(_injectionModel);
                    _injectionModel.SessionId = response.SessionId;
                }, 3, 5);
            }

            // The load above starts from null and takes any value LoadDefault returns; a
            // missing or broken file leaves it null, so this check catches those cases as well as
            // null coming back from LoadDefault.
            if (backupSetting == null)
            {
                LogSingleton.Instance.Debug("バックアップ元フォルダがありません", ".\\GalmeRen.Service\\Worker.cs", ".ctor", 1000, !_IsLogin());

                result.IsAccepted = false;
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
                return result;
            }

            // The diff comparison runs on the thread pool but is awaited. IsAccepted is set only
            // after it completes, and an exception from it propagates, so the caller gets no
            // result object.
            await Task.Run(async () =>
            {
                await _autoBackupController.ExecDiffCompareAsync(
                    connectSetting, _injectionModel, backupSetting, request.ClientAutoBackupId);
            });

            result.IsAccepted = true;
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None;
            return result;
        }

        /// <summary>
        /// 受信画像認証実行
        /// </summary>
        /// <param name="x">リクエスト</param>
        /// <returns>結果</returns>
        private IsSuccessResult ExecImageAuth(ImageAuthRequest x)
        {
            // Only FileNotExistException is turned into IsSuccess = false; any other login failure
            // propagates to the caller.
            var result = new IsSuccessResult
            {
                IsSuccess = false
            };
            try
            {
                // Blocks synchronously on the async login, passing the received image id and
                // answer, because this method returns a plain result rather than a Task.
                var task = _ExecLoginAsync(x.ImageId, x.ImageAuthentication);
                task.GetAwaiter().GetResult();
                result.IsSuccess = true;
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// ログアウト実行
        /// </summary>
        /// <returns>結果</returns>
        private async Task<LogoutResult> ExecLogout()
        {
            // Starts as a failure, so every early return or caught exception below reports
            // IsSuccess = false.
            LogoutResult result = new LogoutResult { IsSuccess = false };

            // A session is established first so the logout API has ids to send; a missing settings
            // file during this login ends the request as a failure.
            if (!_IsLogin())
            {
                try
                {
                    await _ExecLoginAsync(null, null);
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    return result;
                }
            }

            try
            {
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                // Pre-created so the recovery branches can add an account entry to it and save it.
                var connectSetting = new CipheredConnectSettingModel();
                try
                {
                    // If the file is missing or corrupt, a new file is written with one entry
                    // holding the logged-in account id in ciphered form, and logout then continues
                    // with that model.
                    try
                    {
                        connectSetting = connectSettingRepository.LoadDefault("");
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);

                        // ファイルがない場合はログイン中のアカウントで作成しておく
                        var accountConnectSetting = new CipheredAccountConnectSettingModel();
                        accountConnectSetting.SetLoggedInAccountIdWithCipher(_injectionModel.AccountId);
                        connectSetting.Models.Add(accountConnectSetting);
                        connectSettingRepository.SaveDefault(connectSetting, "");
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);

                        // 壊れた設定ファイルを無視して新規保存
                        var accountConnectSetting = new CipheredAccountConnectSettingModel();
                        accountConnectSetting.SetLoggedInAccountIdWithCipher(_injectionModel.AccountId);
                        connectSetting.Models.Add(accountConnectSetting);
                        connectSettingRepository.SaveDefault(connectSetting, "");
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while loading or saving the connect settings ends the request
                    // with IsSuccess = false instead of throwing.
                    LogSingleton.Instance.Error(ex);
                    return result;
                }

                if (_IsLogin())
                {
                    _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                    _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
                }

                // The hosts setting is updated for the session's protocol before the logout API is
                // called.
                await _UpdateHostsSetting(_injectionModel.InternetProtocol);

                // API接続するログアウト
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    var logoutApiClient = new LogoutRepository().GetClient(_injectionModel.InternetProtocol);
                    await logoutApiClient.DeleteAsync(_injectionModel);
                }, 3, 5);

                // Local session state is cleared only after the API call succeeds. If it throws,
                // the injection model and session timer are left as they were and IsSuccess stays
                // false.
                _injectionModel = new CommonInjectionModel();
                _loginSessionTimer.Dispose();
                _autoBackupController._UpdateActiveTime();
                result.IsSuccess = true;
            }
            catch (ApiErrorException ex)
            {
                LogSingleton.Instance.Error(ex);
                // Only a 401 response copies the server's error code into the result; other API
                // errors just report failure.
                if (ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    result.XFBSErrorCode = (int)ex.XFBSErrorCode;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// ログアウトAPI実行
        /// </summary>
        private async Task _ExecLogoutApiAsync()
        {
            // Performs the same call as the retry block in ExecLogout, but without retry or error
            // handling, so any API failure reaches the caller.
            var logoutApiClient = new LogoutRepository().GetClient(_injectionModel.InternetProtocol);
            await logoutApiClient.DeleteAsync(_injectionModel);
        }

        /// <summary>
        /// ファイル一覧削除実行
        /// </summary>
        /// <param name="request">リクエスト</param>
        /// <returns>結果</returns>
        private Task<ProcessFileItemsResult> ExecDeleteFileFolderListAsync(DeleteFileFolderListRequest request)
        {
            return Task.Run(() =>
            {
                // Copies each request item into a DeleteObjectModel, keeping id, name and type,
                // and preserving the request's order.
                var deleteObjectModels = new List<DeleteObjectModel>();
                foreach (DeleteFileFolderRequest x in request.DeleteFileFolderRequests)
                {
                    deleteObjectModels.Add(new DeleteObjectModel
                    {
                        ObjectId = x.ObjectId,
                        ObjectName = x.ObjectName,
                        ObjectType = x.ObjectType
                    });
                }
                // RenewConnectingSettings is evaluated on the pool thread when the task runs.
                // Task.Run unwraps the controller's returned task, so the caller awaits the
                // deletion itself.
                return _execDeleteFileFolderListController.DeleteFileFolderListAsync(_injectionModel, RenewConnectingSettings(), deleteObjectModels);
            });
        }

        /// <summary>
        /// ファイル一覧削除キャンセル実行
        /// </summary>
        /// <returns>結果</returns>
        private async Task<Empty> ExecDeleteFileFolderListCancelAsync()
        {
            return await Task.Run(() =>
            {
                // The NowDeletingItems state is removed right after Cancel returns, so status
                // queries stop reporting a deletion in progress.
                _execDeleteFileFolderListController.Cancel();
                ExecutingServiceFunction.Instance.RemoveExecutingState(ExecutingServiceState.NowDeletingItems);
                return new Empty();
            });
        }

        /// <summary>
        /// 自動バックアップ履歴補正が実行中であるか確認
        /// </summary>
        /// <returns>結果</returns>
        private CheckAutoBackupHistoryCorrectionResult CheckAutoBackupHistoryCorrection()
        {
            // Only reads the flag; the correction process elsewhere owns setting and clearing it.
            return new CheckAutoBackupHistoryCorrectionResult
            {
                IsRunning = _isRunnningAutoBackupHistoryCorrection
            };
        }

        /// <summary>
        /// スリープ中に自動バックアップが実行されていないかチェックする
        /// </summary>
        /// <returns>結果</returns>
        private async Task<CheckBackupOnSleepingResult> CheckBackupOnSleepingAsync()
        {
            try
            {
                LogSingleton.Instance.Debug("開始", ".\\GalmeRen.Service\\Worker.cs", ".ctor", 1193, !_IsLogin());

                // The flag is read only after a one-second delay.
                await Task.Delay(TimeSpan.FromSeconds(1));

                var result = new CheckBackupOnSleepingResult
                {
                    HasNotExecutedDuringSleep = _hasNotExecutedDuringSleep
                };
                return result;
            }
            finally
            {
                // The finally clause resets the flag on every call, including when the method
                // throws, so a missed backup is reported once: a true flag gives true on the first
                // call and false on the next.
                _hasNotExecutedDuringSleep = false;
                LogSingleton.Instance.Debug("終了", ".\\GalmeRen.Service\\Worker.cs", ".ctor", 1204, !_IsLogin());
            }
        }

        /// <summary>
        /// ネットワークドライブ接続可否確認
        /// </summary>
        /// <param name="x">リクエスト</param>
        /// <returns>結果</returns>
        private async Task<IsSuccessResult> CheckNetworkDriveMountable(NetworkDriveRequest x)
        {
            var result = new IsSuccessResult
            {
                IsSuccess = false
            };
            try
            {
                // Passes the physical path, credentials and drive letter through; only
                // FileNotExistException is caught, and other exceptions propagate.
                result.IsSuccess = await _CheckNetworkDrveMountable(x.NetworkDrivePhysicalPath, x.Id, x.Password, x.DriveLetter);
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// ネットワークドライブ接続確認
        /// </summary>
        /// <param name="x">リクエスト</param>
        /// <returns>結果</returns>
        private async Task<IsSuccessResult> CheckIsMountedNetworkDrve(NetworkDriveRequest x)
        {
            var result = new IsSuccessResult
            {
                IsSuccess = false
            };
            try
            {
                // Checks only the physical path. As in the mountable check, only
                // FileNotExistException is mapped to IsSuccess = false.
                result.IsSuccess = await _CheckIsMountedNetworkDrve(x.NetworkDrivePhysicalPath);
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            return result;
        }

        private async Task<IsSuccessResult> CheckIPv6Connection()
        {
            var result = new IsSuccessResult
            {
                IsSuccess = false
            };

            // No exception handling here, so any failure in the IPv6 check reaches the caller.
            result.IsSuccess = await _CheckIPv6Connection();

            return result;
        }

        private async Task<IsSuccessResult> ExecSaveHostsSetting()
        {
            // Always updates for IPv6 regardless of the session's protocol, and reports success
            // unless the update throws.
            await _UpdateHostsSetting(InternetProtocolType.IPv6);

            var result = new IsSuccessResult
            {
                IsSuccess = true
            };

            return result;
        }

        /// <summary>
        /// 全リストア実行
        /// </summary>
        /// <param name="restoreInfo">リストア情報</param>
        /// <returns>結果</returns>
        private Task<ProcessFileItemsResult> RestoreAllAsync(RestoreInfo restoreInfo)
        {
            // Passing null for the error CSV path and -1 for the total count marks a first run, as
            // opposed to the retry below.
            return Task.Run(() => _restoreController.RestoreAll(_injectionModel, RenewConnectingSettings(), restoreInfo, null, -1));
        }

        /// <summary>
        /// リストア再実行
        /// </summary>
        /// <param name="userRetryRestoreInfo">リクエスト</param>
        /// <returns>結果</returns>
        private Task<ProcessFileItemsResult> UserRetryRestoreAsync(UserRetryRestoreInfo userRetryRestoreInfo)
        {
            // A retry restores from the previous run's error CSV and passes its total file count,
            // with the same base restore info.
            return Task.Run(() => _restoreController.RestoreAll(_injectionModel, RenewConnectingSettings(),
                               userRetryRestoreInfo.RestoreBaseInfo, userRetryRestoreInfo.ErrCsvFilePath, userRetryRestoreInfo.TotalFileCount));
        }

        /// <summary>
        /// リストア中断実行
        /// </summary>
        /// <returns>結果</returns>
        private async Task<Empty> ResoreCancelAsync()
        {
            return await Task.Run(() =>
            {
                // As with deletion, the NowRestoringItems state is cleared right after Cancel
                // returns.
                _restoreController.Cancel();
                ExecutingServiceFunction.Instance.RemoveExecutingState(ExecutingServiceState.NowRestoringItems);
                return new Empty();
            });
        }

        /// <summary>
        /// 現在のリストア情報取得
        /// </summary>
        /// <returns>結果</returns>
        private async Task<CurrentRestoreResult> GetCurrentRestoreInfoAsync()
        {
            return await Task.Run(() =>
            {
                return _restoreController.GetCurrentRestoreInfo();
            });
        }

        /// <summary>
        /// メール送信エラー件数取得
        /// </summary>
        /// <returns>結果</returns>
        private MailErrorResult GetMailErrorCount()
        {
            var result = new MailErrorResult();
            // Read-and-reset: if 3 errors were counted, this returns 3 and the next call returns 0
            // unless new errors occur.
            result.MailErrorCount = _mailErrCount;
            _mailErrCount = 0;
            return result;
        }

        private void _ExecDetectionLoop()
        {
            // A new detector is created on each call, and both handlers are attached before Run so
            // that events raised once it runs reach this Worker.
            _detector = new WindowsEventDetector();

            _detector.OnPowerModeChanged += _OnPowerModeChanged;
            _detector.OnSessionEnding += _OnSessionEnding;

            _detector.Run();
        }

        private void _ExecClose()
        {
            // Asks the generic host to stop, which ends the service's ExecuteAsync through the
            // lifetime's stopping token.
            _hostApplicationLifetime.StopApplication();
        }

        private void _ExecShutdown()
        {
            // Takes the same path as _ExecClose; both stop the host.
            _hostApplicationLifetime.StopApplication();
        }

        /// <summary>
        /// 指定したスリープ時間／起床時間の範囲内で、
        /// バックアップ設定で有効になっている曜日に相当する日付を列挙します。
        /// </summary>
        /// <param name="sleepingTime">スリープ時間</param>
        /// <param name="wakeupTime">起床時間</param>
        /// <param name="backupSetting">バックアップ設定</param>
        /// <param name="enabledWeeks">有効になっている曜日の集合</param>
        /// <returns></returns>
        internal static IEnumerable<DateTime> _EnumerateNotExecutedDates(
    DateTime sleepingTime,
    DateTime wakeupTime,
    BackupSettingModel backupSetting,
    IEnumerable<DayOfWeek> enabledWeeks)
        {
            // sleepingTime の年月日に対して、backupSetting の時・分・秒を適用した基準日時
            var baseDateTime = new DateTime(
                sleepingTime.Year,
                sleepingTime.Month,
                sleepingTime.Day,
                backupSetting.BackupTimingTime.Hours,
                backupSetting.BackupTimingTime.Minutes,
                backupSetting.BackupTimingTime.Seconds,
                DateTimeKind.Local);

            // Steps one day at a time from the backup time on the sleep date while before
            // wakeupTime, which is exclusive. Example: sleep Mon 22:00, wake Wed 08:00, backup at
            // 21:00 gives Mon 21:00 skipped as before sleep, Tue 21:00 yielded if Tuesday is
            // enabled, and Wed 21:00 ends the loop. If wakeupTime is not after the base time,
            // nothing is yielded.
            for (int i = 0; baseDateTime.AddDays(i) < wakeupTime; i++)
            {
                var timingTime = baseDateTime.AddDays(i);

                // スリープ時間より前は無視
                if (timingTime < sleepingTime) continue;

                // 有効になっている曜日かどうかを判定
                if (!enabledWeeks.Contains(timingTime.DayOfWeek)) continue;

                // The iterator is lazy, so this log line is written only as the caller enumerates;
                // ToLocalTime leaves a Local value unchanged.
                LogSingleton.Instance.Debug($"自動バックアップ未実行日時：{timingTime.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff}");

                // ロジックに合致した場合のみ返す
                yield return timingTime;
            }
        }
    }
}
