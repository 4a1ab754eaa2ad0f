/*
 * Builds the hosted service's request-handling layer and then brings the service up. The
 * constructor first resets the shared state fields. It then assigns one delegate per gRPC
 * operation: manual backup start/stop/resume, progress polling, draining queued notifications and
 * errors, delete, restore, login/logout, network-drive and IPv6 checks, and acquiring or releasing
 * execution rights. All of these close over the same `_injectionModel`, `_autoBackupController`,
 * lists and counters, and are handed together to `AutoBackupCommanderService`. After that it binds
 * a gRPC server to the first free port, logs in, corrects auto-backup history and copies the
 * updater files, each blocking in turn. Last, it starts a thread that listens for Windows power
 * and session events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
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
using Grpc.Core;
using MessagePack;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GalmeRen.Service;

public partial class Worker : BackgroundService
{
    public Worker(IHostApplicationLifetime hostApplicationLifetime, ILogger<Worker> logger)
    {
        // Every field is given its starting value here, before any delegate below is built, so
        // every closure reads initialized state. `DELAY_INTERVAL` receives 60000 and is read by
        // code outside this constructor.
        DELAY_INTERVAL = 60000;
        _loginSetting = new CipheredLoginSettingModel();
        _accountConnectSetting = new CipheredAccountConnectSettingModel();
        _prevDeleteHistoryDate = null;
        _notifyList = new List<NotifyResult>();
        _backupErrorList = new List<BackupErrorResult>();
        _correctionCount = 0;
        _mailErrCount = 0;
        _autoBackupController = new AutoBackupController();
        _injectionModel = new CommonInjectionModel();
        // A capacity of (1, 1) lets only one caller hold the semaphore at a time, and it starts
        // free. `_HeartbeatAndPowerModeResumeSemaphore` below follows the same rule.
        _dataCorrectionSemaphore = new SemaphoreSlim(1, 1);
        // Starting at `DateTime.MinValue` means any real recorded time compares later than this
        // initial value.
        _lastSleepingTime = DateTime.MinValue;
        _isRunnningAutoBackupHistoryCorrection = false;
        _HeartbeatAndPowerModeResumeSemaphore = new SemaphoreSlim(1, 1);
        // Stays null until the event-detector thread started at the end of the constructor assigns
        // it.
        _detector = null;

        _hostApplicationLifetime = hostApplicationLifetime;
        // This one source is shared by the delete controller and the parallel action dispatcher,
        // so cancelling it reaches both.
        _ctsForServiceFunctions = new CancellationTokenSource();

        // Manual start of one backup source. It logs in if needed, loads and repairs the settings
        // files, and refreshes the session. It then finds the requested source and claims the
        // "backup running" execution state, starts the backup on a background task, and replies
        // "accepted" without waiting for the backup to finish.
        _execAutoBackupManuallyAction = async (request) =>
        {
            var result = new AutoBackupCommanderResult();

            // `backupSetting` starts as an empty model. If loading fails with a missing or
            // unreadable file, the empty model is kept and the source lookup below finds nothing,
            // so the request ends with NotExistRequestClientAutoBackupId.
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            BackupSettingModel backupSetting = new();

            // Logging in first makes the logged-in account id available for the per-account
            // settings files loaded next.
            if (!_IsLogin())
            {
                await _ExecLoginAsync(null, null);
            }
            try
            {
                backupSetting = backupSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // This check runs after the settings load, so a broken backup settings file is
            // repaired even when the request is then rejected because an auto backup is already
            // running.
            if (_autoBackupController.IsRunngingAutoBackup)
            {
                LogSingleton.Instance.Debug("自動バックアップ実行中の為、個別の手動実行はできません", isForcedOutputLog: !_IsLogin());

                result.IsAccepted = false;
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyRunngingAutoBackup;
                return result;
            }

            var loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();

            try
            {
                // On a missing or unreadable login file, a default file is written and
                // `_loginSetting` is left unchanged; other exceptions are rethrown.
                _loginSetting.Copy(loginSettingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

            CipheredConnectSettingModel connectSetting;
            try
            {
                // The connect settings are required. A missing file rejects the request with
                // SettingFileFraud. There is no MessagePackSerializationException catch here, so
                // an unreadable file falls to the general catch and is rethrown.
                connectSetting = connectSettingRepository.LoadDefault();
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.SettingFileFraud;
                result.IsAccepted = false;
                return result;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // Only for terminal authentication: reloads this account's connect settings and copies
            // its terminal auth id into the shared injection model used by later API calls.
            if (_IsLogin() && _injectionModel.AuthType == AuthenticationType.TerminalAuth)
            {
                _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
            }

            {
                // Refreshes the session id through the retrying API helper. The client is disposed
                // in the finally block even when every retry fails, and that failure then
                // propagates out of this delegate.
                var loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol);
                try
                {
                    await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        var response = await loginSessionCheckClient.GetAsync(_injectionModel);
                        _injectionModel.SessionId = response.SessionId;
                    });
                }
                finally
                {
                    loginSessionCheckClient?.Dispose();
                }
            }

            // Takes the first source whose `ClientAutoBackupId` equals the requested id; an empty
            // list or no match yields null.
            BackupSourceModel backupSource = backupSetting.BackupSourceList
                .Where(x => x.ClientAutoBackupId == request.ClientAutoBackupId)
                .FirstOrDefault();

            if (backupSource == null)
            {
                LogSingleton.Instance.Debug("バックアップ元フォルダがありません", isForcedOutputLog: !_IsLogin());

                result.IsAccepted = false;
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
                return result;
            }

            var toolSettingModel = new ToolSettingModel();
            var toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();

            try
            {
                // Any failure to load the tool settings rejects the request, reported with the
                // NotExistRequestClientAutoBackupId code.
                toolSettingModel.Copy(toolSettingRepository.LoadDefault(_injectionModel.AccountId));
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                result.IsAccepted = false;
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
                return result;
            }

            var notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();

            var notifySetting = new CipheredNotifySettingModel();
            try
            {
                // The notify settings use the same repair rule as above: a missing or unreadable
                // file is replaced by a default, and other errors are rethrown.
                notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // `TryChangeState` returns null when the state was granted. Otherwise it returns the
            // conflicting state, which is turned into the log message and error code sent back.
            var stateToExec = ExecutingServiceState.NowRunngingBackup;

            var exclusive = ExecutingServiceFunction.Instance.TryChangeState(stateToExec);
            if (exclusive != null)
            {
                LogSingleton.Instance.Debug(ExecutingServiceFunction.ToLogMessage(exclusive.Value));

                result.IsAccepted = false;
                result.ErrorCode = ExecutingServiceFunction.ToErrorCode(exclusive.Value);
                return result;
            }

            // A fresh token source is created for each accepted start; the stop delegate below
            // cancels whichever one was created last.
            _cancellationTokenSource = new CancellationTokenSource();
            // The task is not awaited. The caller only learns that the request was accepted and
            // follows progress through the fetch delegates. `stateToExec` is passed along with the
            // loaded settings.
            _ = Task.Run(async () =>
            {
                var executor = new BackupRequestExecutor(this, this.GetMultiplicity());
                await executor.Execute(request, connectSetting, backupSetting, toolSettingModel, notifySetting, stateToExec);
            });
            result.IsAccepted = true;
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None;

            return result;
        };

        // Manual stop. It is accepted only while an auto backup is running and only for the id
        // that is currently executing; any other id is answered with
        // NotExistRequestClientAutoBackupId.
        _stopAutoBackupManuallyAction = (x) =>
        {
            var result = new AutoBackupCommanderResult { ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None, IsAccepted = false };

            if (!_autoBackupController.IsRunngingAutoBackup)
            {
                LogSingleton.Instance.Debug("自動バックアップされていない", isForcedOutputLog: !_IsLogin());
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.IsNotRunngingAutoBackup;
                return result;
            }
            else if (x.ClientAutoBackupId != _autoBackupController.CurrentClientAutoBackupId)
            {
                LogSingleton.Instance.Debug(
                    $"リクエストIDが異なる,x.ClientAutoBackupId:{x.ClientAutoBackupId}," +
                    $"_autoBackupController.CurrentClientAutoBackupId:{_autoBackupController.CurrentClientAutoBackupId}", isForcedOutputLog: !_IsLogin());
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
                return result;
            }

            // `ResumeEachBackup` is called on the current id before the token is cancelled.
            _autoBackupController.ResumeEachBackup(x.ClientAutoBackupId);

            // Cancels the token source created by the most recent manual start.
            _cancellationTokenSource.Cancel();

            result.IsAccepted = true;

            return result;
        };

        // Manual resume. The requested id must be marked Paused in `AutoBackupTargetStatuses` and
        // must be the current id. Unlike the status fetch below, no `KeyNotFoundException` is
        // caught here for an id absent from that collection.
        _resumeAutoBackupManuallyAction = (x) =>
        {
            var result = new AutoBackupCommanderResult { ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None, IsAccepted = false };
            if (_autoBackupController.AutoBackupTargetStatuses[x.ClientAutoBackupId] != AutoBackupExecStatus.Paused)
            {
                LogSingleton.Instance.Debug($"一時停止中ではない,x.ClientAutoBackupId:{x.ClientAutoBackupId}", isForcedOutputLog: !_IsLogin());
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.IsNotPausedAutoBackup;
                return result;
            }
            else if (x.ClientAutoBackupId != _autoBackupController.CurrentClientAutoBackupId)
            {
                LogSingleton.Instance.Debug(
                    $"リクエストIDが異なる,x.ClientAutoBackupId:{x.ClientAutoBackupId}," +
                    $"_autoBackupController.CurrentClientAutoBackupId:{_autoBackupController.CurrentClientAutoBackupId}", isForcedOutputLog: !_IsLogin());
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
                return result;
            }

            _autoBackupController.ResumeEachBackup(x.ClientAutoBackupId);
            result.IsAccepted = true;

            return result;
        };

        // Reports progress for one backup source id; a null controller gives a "None" status with
        // zero counts.
        _fetchAutoBackupStatusAction = (x) =>
        {
            if (_autoBackupController == null)
            {
                return new EachAutoBackupStatusResult
                {
                    Status = EachAutoBackupStatusCode.None,
                    CurrentFileCount = 0,
                    MaxFileCount = 0,
                };
            }

            // For any id other than the current one, the result is always "None" with zero counts.
            // Waiting, Completed and unknown ids return it directly; any other stored status is
            // thrown as `GalmeRenAppException`, logged, and answered the same way.
            if (x.ClientAutoBackupId != _autoBackupController.CurrentClientAutoBackupId)
            {
                try
                {
                    var isSucceed = _autoBackupController.AutoBackupTargetStatuses[x.ClientAutoBackupId];

                    switch (isSucceed)
                    {
                        case AutoBackupExecStatus.Waiting:
                            return new EachAutoBackupStatusResult
                            {
                                Status = EachAutoBackupStatusCode.None,
                                CurrentFileCount = 0,
                                MaxFileCount = 0,
                            };

                        case AutoBackupExecStatus.Completed:
                            return new EachAutoBackupStatusResult
                            {
                                Status = EachAutoBackupStatusCode.None,
                                CurrentFileCount = 0,
                                MaxFileCount = 0,
                            };

                        default:
                            throw new GalmeRenAppException();
                    }
                }
                catch (KeyNotFoundException)
                {
                    return new EachAutoBackupStatusResult
                    {
                        Status = EachAutoBackupStatusCode.None,
                        CurrentFileCount = 0,
                        MaxFileCount = 0,
                    };
                }
                catch (GalmeRenAppException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    return new EachAutoBackupStatusResult
                    {
                        Status = EachAutoBackupStatusCode.None,
                        CurrentFileCount = 0,
                        MaxFileCount = 0,
                    };
                }
            }

            var result = new EachAutoBackupStatusResult();

            // For the current id, Running and Paused carry live object and retry counts. Completed
            // keeps its counts but reports "None". An unlisted status leaves the
            // default-constructed result.
            switch (_autoBackupController.ExecStatus)
            {
                case AutoBackupExecStatus.None:
                    result.Status = EachAutoBackupStatusCode.None;
                    result.CurrentFileCount = 0;
                    result.RetryFileCount = 0;
                    result.MaxFileCount = 0;
                    break;

                case AutoBackupExecStatus.Preparing:
                    result.Status = EachAutoBackupStatusCode.Preparing;
                    result.CurrentFileCount = 0;
                    result.RetryFileCount = 0;
                    result.MaxFileCount = 0;
                    break;

                case AutoBackupExecStatus.Running:
                    result.Status = EachAutoBackupStatusCode.Running;
                    result.CurrentFileCount = _autoBackupController.CurrentExecutingAutoBackupObjectCount;
                    result.RetryFileCount = _autoBackupController.CurrentExecutingAutoBackupRetryObjectCount;
                    result.MaxFileCount = _autoBackupController.MaxExecutingAutoBackupObjectCount;
                    break;

                case AutoBackupExecStatus.Completed:
                    result.Status = EachAutoBackupStatusCode.None;
                    result.CurrentFileCount = _autoBackupController.CurrentExecutingAutoBackupObjectCount;
                    result.RetryFileCount = _autoBackupController.CurrentExecutingAutoBackupRetryObjectCount;
                    result.MaxFileCount = _autoBackupController.MaxExecutingAutoBackupObjectCount;
                    break;

                case AutoBackupExecStatus.Paused:
                    result.Status = EachAutoBackupStatusCode.Paused;
                    result.CurrentFileCount = _autoBackupController.CurrentExecutingAutoBackupObjectCount;
                    result.RetryFileCount = _autoBackupController.CurrentExecutingAutoBackupRetryObjectCount;
                    result.MaxFileCount = _autoBackupController.MaxExecutingAutoBackupObjectCount;
                    break;
                default:
                    break;
            }

            return result;
        };

        // Progress for the whole run rather than one source. Besides object counts it reports how
        // many backup targets are done out of the total, for example target 2 of 5 while
        // Preparing, with object counts still zero.
        _fetchCurrentAutoBackupDetailAction = () =>
        {
            var result = new CurrentAutoBackupDetailResult
            {
                Status = EachAutoBackupStatusCode.None,
                CurrentExecutingClientAutoBackupId = string.Empty,
                CurrentExecutingName = string.Empty,
                CurrentObjectCount = 0,
                MaxObjectCount = 0,
                CurrentExecutedBackupTargetCount = 0,
                MaxBackupTargetCount = 0,
            };

            switch (_autoBackupController.ExecStatus)
            {
                case AutoBackupExecStatus.None:
                    result.Status = EachAutoBackupStatusCode.None;
                    result.CurrentObjectCount = 0;
                    result.MaxObjectCount = 0;
                    result.CurrentExecutedBackupTargetCount = 0;
                    result.RetryObjectCount = 0;
                    result.MaxBackupTargetCount = 0;
                    break;

                case AutoBackupExecStatus.Preparing:
                    result.Status = EachAutoBackupStatusCode.Preparing;
                    result.CurrentExecutingClientAutoBackupId = _autoBackupController.CurrentClientAutoBackupId ?? string.Empty;
                    result.CurrentExecutingName = _autoBackupController.CurrentExecutingName ?? string.Empty;
                    result.CurrentObjectCount = 0;
                    result.MaxObjectCount = 0;
                    result.RetryObjectCount = 0;
                    result.CurrentExecutedBackupTargetCount = _autoBackupController.CurrentBackupedTargetCount;
                    result.MaxBackupTargetCount = _autoBackupController.MaxBackupedTargetCount;
                    break;

                case AutoBackupExecStatus.Running:
                    result.Status = EachAutoBackupStatusCode.Running;
                    result.CurrentExecutingClientAutoBackupId = _autoBackupController.CurrentClientAutoBackupId ?? string.Empty;
                    result.CurrentExecutingName = _autoBackupController.CurrentExecutingName ?? string.Empty;
                    result.CurrentObjectCount = _autoBackupController.CurrentExecutingAutoBackupObjectCount;
                    result.RetryObjectCount = _autoBackupController.CurrentExecutingAutoBackupRetryObjectCount;
                    result.MaxObjectCount = _autoBackupController.MaxExecutingAutoBackupObjectCount;
                    result.CurrentExecutedBackupTargetCount = _autoBackupController.CurrentBackupedTargetCount;
                    result.MaxBackupTargetCount = _autoBackupController.MaxBackupedTargetCount;
                    break;

                case AutoBackupExecStatus.Completed:
                    result.Status = EachAutoBackupStatusCode.None;
                    result.CurrentExecutingClientAutoBackupId = _autoBackupController.CurrentClientAutoBackupId ?? string.Empty;
                    result.CurrentExecutingName = _autoBackupController.CurrentExecutingName ?? string.Empty;
                    result.CurrentObjectCount = _autoBackupController.CurrentExecutingAutoBackupObjectCount;
                    result.RetryObjectCount = _autoBackupController.CurrentExecutingAutoBackupRetryObjectCount;
                    result.MaxObjectCount = _autoBackupController.MaxExecutingAutoBackupObjectCount;
                    result.CurrentExecutedBackupTargetCount = _autoBackupController.CurrentBackupedTargetCount;
                    result.MaxBackupTargetCount = _autoBackupController.MaxBackupedTargetCount;
                    break;

                case AutoBackupExecStatus.Paused:
                    result.Status = EachAutoBackupStatusCode.Paused;
                    result.CurrentExecutingClientAutoBackupId = _autoBackupController.CurrentClientAutoBackupId ?? string.Empty;
                    result.CurrentExecutingName = _autoBackupController.CurrentExecutingName ?? string.Empty;
                    result.CurrentObjectCount = _autoBackupController.CurrentExecutingAutoBackupObjectCount;
                    result.RetryObjectCount = _autoBackupController.CurrentExecutingAutoBackupRetryObjectCount;
                    result.MaxObjectCount = _autoBackupController.MaxExecutingAutoBackupObjectCount;
                    result.CurrentExecutedBackupTargetCount = _autoBackupController.CurrentBackupedTargetCount;
                    result.MaxBackupTargetCount = _autoBackupController.MaxBackupedTargetCount;
                    break;
                default:
                    break;
            }

            return result;
        };

        // Draining read: clones of the queued notifications are returned and the list is cleared,
        // so each notification reaches one caller once.
        _fetchNotifyFromService = () =>
        {
            var result = new NotifyListResult();

            foreach (var notifyResult in _notifyList)
            {
                result.NotifyResults.Add(notifyResult.Clone());
            }
            _notifyList.Clear();

            return result;
        };

        // Drains backup errors the same way: clones go out and the list is emptied.
        _fetchBackupErrorFromService = () =>
        {
            var result = new BackupErrorListResult();
            foreach (var backupErrorResult in _backupErrorList)
            {
                result.BackupErrorResults.Add(backupErrorResult.Clone());
            }
            _backupErrorList.Clear();

            return result;
        };

        // Read-and-reset: if three corrections were counted, this call returns 3 and the next
        // returns 0 unless more occur in between.
        _fetchCorrectionResult = () =>
        {
            var result = new CorrectionResult();
            result.CorrectionCount = _correctionCount;
            _correctionCount = 0;
            return result;
        };

        // Delete progress. Only Preparing and Running copy anything from the controller, and
        // Preparing copies only the status; every other status reports "None" with zero counts.
        _fetchDeleteAction = () =>
        {
            var result = new CurrentDeleteResult
            {
                Status = CurrentDeleteResult.Types.EnumDeleteStatusCode.None,
                CurrentExecutingName = string.Empty,
                CurrentDeletedFailureCount = 0,
                CurrentDeletedSuccessCount = 0,
                CurrentExecutedDeleteCount = 0,
                MaxDeletedTargetCount = 0,
            };

            switch (_execDeleteFileFolderListController.ExecStatus)
            {

                case CurrentDeleteResult.Types.EnumDeleteStatusCode.Preparing:
                    result.Status = _execDeleteFileFolderListController.ExecStatus;
                    break;

                case CurrentDeleteResult.Types.EnumDeleteStatusCode.Running:
                    result.Status = _execDeleteFileFolderListController.ExecStatus;
                    result.CurrentExecutingName = _execDeleteFileFolderListController.CurrentExecutingName ?? string.Empty;
                    result.CurrentDeletedFailureCount = _execDeleteFileFolderListController.CurrentDeletedFailureCount;
                    result.CurrentDeletedSuccessCount = _execDeleteFileFolderListController.CurrentDeletedSuccessCount;
                    result.CurrentExecutedDeleteCount = _execDeleteFileFolderListController.CurrentDeletedTargetCount;
                    result.MaxDeletedTargetCount = _execDeleteFileFolderListController.MaxDeletedTargetCount;
                    break;

                default:
                    break;
            }

            return result;
        };
        // Diff comparison for one source. Setup matches the manual start, but here `backupSetting`
        // starts as null, so a missing or unreadable backup settings file leaves it null and the
        // request is rejected after the session refresh.
        _execDiffCompareAction = async (request) =>
        {
            var result = new AutoBackupCommanderResult();

            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            BackupSettingModel? backupSetting = null;

            if (!_IsLogin())
            {
                await _ExecLoginAsync(null, null);
            }
            try
            {
                backupSetting = backupSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

            CipheredConnectSettingModel connectSetting;
            try
            {
                connectSetting = connectSettingRepository.LoadDefault();
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.SettingFileFraud;
                result.IsAccepted = false;
                return result;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // Unlike the manual start, the terminal auth id is refreshed whenever logged in,
            // whatever the authentication type.
            if (_IsLogin())
            {
                _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
            }

            {
                var loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol);
                try
                {
                    await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        var response = await loginSessionCheckClient.GetAsync(_injectionModel);
                        _injectionModel.SessionId = response.SessionId;
                    });
                }
                finally
                {
                    loginSessionCheckClient?.Dispose();
                }
            }

            if (backupSetting == null)
            {
                LogSingleton.Instance.Debug("バックアップ元フォルダがありません", isForcedOutputLog: !_IsLogin());

                result.IsAccepted = false;
                result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
                return result;
            }

            // The comparison is awaited, so the reply is sent only after it finishes, and its
            // exceptions propagate to the caller.
            await Task.Run(async () =>
            {
                await _autoBackupController.ExecDiffCompareAsync(connectSetting, _injectionModel, backupSetting, request.ClientAutoBackupId);
            });
            result.IsAccepted = true;
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None;

            return result;
        };

        // Blocks on the async login so the gRPC reply reflects its outcome. Only
        // `FileNotExistException` becomes IsSuccess=false; other exceptions leave the delegate.
        _execLoginManuallyAction = (x) =>
        {
            var result = new IsSuccessResult { IsSuccess = false };

            try
            {
                var task = _ExecLoginAsync(x.ImageId, x.ImageAuthentication);
                task.GetAwaiter().GetResult();
                result.IsSuccess = true;
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            return result;
        };

        // Logout. A login is done first when there is no session so that the logout API has a
        // session to end. If that login fails for lack of a file, it returns IsSuccess=false.
        _execLogoutManuallyAction = async () =>
        {
            var result = new LogoutResult { IsSuccess = false };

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

                var connectSetting = new CipheredConnectSettingModel();
                try
                {
                    connectSetting = connectSettingRepository.LoadDefault();
                }
                catch (FileNotExistException ex)
                {
                    // When the connect settings file is missing or unreadable, a new one holding a
                    // single account entry with the current account id is saved. Any other load
                    // error returns IsSuccess=false.
                    LogSingleton.Instance.Error(ex);
                    var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(_injectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(_injectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    return result;
                }

                if (_IsLogin())
                {
                    _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                    _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
                }

                // The hosts setting is updated for the injection model's protocol before the
                // logout API call is made with retries.
                await _UpdateHostsSetting(_injectionModel.InternetProtocol);

                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    var logoutApiClient = new LogoutRepository().GetClient(_injectionModel.InternetProtocol);
                    await logoutApiClient.DeleteAsync(_injectionModel);
                });

                // Replacing the shared injection model drops the session data that every other
                // delegate passes to API calls; the session timer is disposed alongside.
                _injectionModel = new CommonInjectionModel();
                _loginSessionTimer.Dispose();
                _autoBackupController._UpdateActiveTime();

                result.IsSuccess = true;
            }
            catch (ApiErrorException ex)
            {
                LogSingleton.Instance.Error(ex);

                // Only an Unauthorized API error copies its XFBS error code into the reply; other
                // API errors just leave IsSuccess false.
                if (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    result.XFBSErrorCode = (long)ex.XFBSErrorCode;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            return result;
        };

        // The delete controller gets the shared cancellation source, so cancelling that source
        // also reaches deletions.
        _execDeleteFileFolderListController = new DeleteFileFolderListController(this, _ctsForServiceFunctions);
        // Converts each request entry to a `DeleteObjectModel` and runs the deletion on the thread
        // pool. Connection settings are re-read for every request through
        // `RenewConnectingSettings`.
        _execDeleteFileFolderAction = (request) =>
        {
            return Task.Run(() =>
            {
                var requests = new List<DeleteObjectModel>();
                foreach (var x in request.DeleteFileFolderRequests)
                {
                    requests.Add(new DeleteObjectModel
                    {
                        ObjectId = x.ObjectId,
                        ObjectName = x.ObjectName,
                        ObjectType = x.ObjectType,
                    });
                }
                return _execDeleteFileFolderListController.DeleteFileFolderListAsync(_injectionModel, RenewConnectingSettings(), requests);
            });
        };
        // Cancels the delete controller and releases the NowDeletingItems execution state so other
        // functions can claim it.
        _stopDeletingFileFolderAction = async () => await Task.Run(() =>
        {
            _execDeleteFileFolderListController.Cancel();
            ExecutingServiceFunction.Instance.RemoveExecutingState(ExecutingServiceState.NowDeletingItems);
            return new Empty();
        });

        _checkAutoBackupHistoryCorrection = () =>
        {
            var result = new CheckAutoBackupHistoryCorrectionResult { IsRunning = _isRunnningAutoBackupHistoryCorrection };
            return result;
        };

        // The one-second delay comes before the flag is read. The finally block clears the flag
        // after the value is taken, so a missed-during-sleep signal is reported once.
        _checkBackupOnSleepingAction = async () =>
        {
            try
            {
                LogSingleton.Instance.Debug("開始", isForcedOutputLog: !_IsLogin());

                await Task.Delay(TimeSpan.FromSeconds(1));

                return new CheckBackupOnSleepingResult { HasNotExecutedDuringSleep = _hasNotExecutedDuringSleep };
            }
            finally
            {
                _hasNotExecutedDuringSleep = false;

                LogSingleton.Instance.Debug("終了", isForcedOutputLog: !_IsLogin());
            }
        };

        // Only `FileNotExistException` is turned into IsSuccess=false; other errors from the mount
        // check propagate.
        _checkNetworkDrveMountable = async (x) =>
        {
            var result = new IsSuccessResult { IsSuccess = false };

            try
            {
                result.IsSuccess = await _CheckNetworkDrveMountable(x.NetworkDrivePhysicalPath, x.Id, x.Password, x.DriveLetter);
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            return result;
        };

        // Same pattern for checking whether a network drive path is already mounted.
        _checkIsMountedNetworkDrve = async (x) =>
        {
            var result = new IsSuccessResult { IsSuccess = false };

            try
            {
                result.IsSuccess = await _CheckIsMountedNetworkDrve(x.NetworkDrivePhysicalPath);
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            return result;
        };

        _checkIPv6Connection = async () =>
        {
            var result = new IsSuccessResult { IsSuccess = false };

            result.IsSuccess = await _CheckIPv6Connection();

            return result;
        };

        // Always updates the hosts setting for IPv4, and reports success whenever that call
        // returns without throwing.
        _execUpdateHostsSetting = async () =>
        {
            await _UpdateHostsSetting(InternetProtocolType.IPv4);

            var result = new IsSuccessResult { IsSuccess = true };

            return result;
        };

        // If creating the dispatcher or restore controller throws, the error is logged and the
        // constructor continues with both restore delegates left unassigned.
        try
        {
            // The dispatcher shares the service cancellation source, and its loop is started
            // before the restore controller is handed to it.
            _actionDispatcher = new ParallelActionDispatcher(this.GetMultiplicity(), _ctsForServiceFunctions);
            _actionDispatcher.BeginExecLoop();
            _restoreController = new RestoreController(this, _actionDispatcher);

            // Restores run on the thread pool with freshly read connection settings; the retry
            // variant adds the error CSV path and the total file count.
            _execRestoreFileAction = (restoreInfo) =>
            {
                return Task.Run(() => _restoreController.RestoreAll(_injectionModel, RenewConnectingSettings(), restoreInfo));
            };

            _execUserRetryRestoreFileAction = (userRetryRestoreInfo) =>
            {
                return Task.Run(() => _restoreController.RestoreAll(_injectionModel, RenewConnectingSettings(), userRetryRestoreInfo.RestoreBaseInfo, userRetryRestoreInfo.ErrCsvFilePath, userRetryRestoreInfo.TotalFileCount));
            };
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
        }

        // Cancels the restore controller and releases the NowRestoringItems execution state.
        _stopRestoringFileAction = async () => await Task.Run(() =>
        {
            _restoreController.Cancel();
            ExecutingServiceFunction.Instance.RemoveExecutingState(ExecutingServiceState.NowRestoringItems);
            return new Empty();
        });

        _fetchCurrentRestoreAction = async () => await Task.Run(() =>
        {
            return _restoreController.GetCurrentRestoreInfo();
        });

        _fetchExecutingServiceAction = () =>
        {
            return ExecutingServiceFunction.Instance.GetCurrentExcutingServiceFunctionState();
        };

        _fetchExecutingServiceDelItemAction = () =>
        {
            return ExecutingServiceFunction.Instance.GetCurrentExcutingServiceFunctionStateDelItem();
        };

        // The request's Status value is cast to `ExecutingServiceState`; `TryChangeState` records
        // whether the state was granted in the result object it is given.
        _tryGetFuncExecutingRightsAction = async (ExecuteFuncType executeFuncType) => await Task.Run(() =>
        {
            var tryExecuteResult = new TryExecuteResult();
            ExecutingServiceFunction.Instance.TryChangeState((ExecutingServiceState)executeFuncType.Status, tryExecuteResult);
            return tryExecuteResult;
        });

        // Releases the execution state named by the request, mirroring the acquire delegate above.
        _releaseFuncExecutingRightsAction = async (ExecuteFuncType executeFuncType) => await Task.Run(() =>
        {
            ExecutingServiceFunction.Instance.RemoveExecutingState((ExecutingServiceState)executeFuncType.Status);
            return new Empty();
        });

        // Read-and-reset, like the correction counter: each mail error count is reported once.
        _fetchMailErrorResult = () =>
        {
            var result = new MailErrorResult();
            result.MailErrorCount = _mailErrCount;
            _mailErrCount = 0;
            return result;
        };

        var consts = CoreConstFactory.Const;
        // The delegates are passed positionally, so this order must match the service
        // constructor's parameter order.
        _grpcService = new AutoBackupCommanderService(
            _execAutoBackupManuallyAction,
            _stopAutoBackupManuallyAction,
            _resumeAutoBackupManuallyAction,
            _fetchAutoBackupStatusAction,
            _fetchCurrentAutoBackupDetailAction,
            _fetchNotifyFromService,
            _fetchBackupErrorFromService,
            _fetchCorrectionResult,
            _fetchDeleteAction,
            _fetchExecutingServiceAction,
            _execDiffCompareAction,
            _execLoginManuallyAction,
            _execLogoutManuallyAction,
            _checkBackupOnSleepingAction,
            _checkNetworkDrveMountable,
            _checkIsMountedNetworkDrve,
            _checkIPv6Connection,
            _checkAutoBackupHistoryCorrection,
            _execUpdateHostsSetting,
            _execDeleteFileFolderAction,
            _stopDeletingFileFolderAction,
            _execRestoreFileAction,
            _stopRestoringFileAction,
            _fetchCurrentRestoreAction,
            _tryGetFuncExecutingRightsAction,
            _releaseFuncExecutingRightsAction,
            _execUserRetryRestoreFileAction,
            _fetchExecutingServiceDelItemAction,
            _fetchMailErrorResult
        );

        // Tries ports from `GRPC_PORT` upward. For example, with a start of 5000 where 5000 and
        // 5001 are taken, binding fails twice with `IOException` and the server starts on 5002.
        // That port is saved to the gRPC settings file. A failure at 65535 is rethrown.
        const int MAXPORT = 65_535;
        var nowBeginPort = consts.GRPC_PORT;
        for (; nowBeginPort <= MAXPORT; nowBeginPort++)
        {
            try
            {
                // A new server object is built on each attempt, so a failed bind leaves nothing
                // started.
                this._grpcServer = new Grpc.Core.Server
                {
                    Services = { AutoBackupCommander.BindService(_grpcService) },
                    Ports = { new ServerPort(consts.GRPC_SERVER_IP, nowBeginPort, ServerCredentials.Insecure) },
                };
                _grpcServer.Start();
                LogSingleton.Instance.Debug($"GRPCサーバ起動,ポート={nowBeginPort}", isForcedOutputLog: !_IsLogin());

                var grpcSettingRepository = SettingFileRepositoryFactory.CreateGrpcSettingModelRepository();
                grpcSettingRepository.SaveDefault(new GrpcSettingModel { Port = nowBeginPort });

                break;
            }
            catch (IOException ex)
            {
                LogSingleton.Instance.Error(ex);
                if (nowBeginPort < MAXPORT) continue;
                throw;
            }
        }

        try
        {
            // Blocking startup login. A missing file is only logged, but any other exception
            // leaves the constructor and the service does not start.
            var task = _ExecLoginAsync(null, null);
            task.GetAwaiter().GetResult();
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Error(ex);
        }

        try
        {
            // History correction also blocks startup; every exception, including the one `Wait`
            // wraps, is logged and startup continues.
            var task = _AutoBackupHistoryCorrection();
            task.Wait();
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
        }

        // Copies the three updater files from the running assembly's directory into the local base
        // directory, overwriting existing copies. Any failure is logged and rethrown, which stops
        // construction.
        LogSingleton.Instance.Debug("アップデータ コピー開始", isForcedOutputLog: !_IsLogin());
        try
        {
            var destinationFilePath = Path.Combine(consts.LOCAL_FILE_BASE_DIR_PATH, "Updater.exe");
            var currentDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            var sourceFilePath = Path.Combine(currentDir, "Updater.exe");
            var sourceFilePath2 = Path.Combine(currentDir, "Updater.dll");
            var sourceFilePath3 = Path.Combine(currentDir, "Updater.runtimeconfig.json");

            File.Copy(sourceFilePath, destinationFilePath, true);
            File.Copy(sourceFilePath2, Path.Combine(consts.LOCAL_FILE_BASE_DIR_PATH, "Updater.dll"), true);
            File.Copy(sourceFilePath3, Path.Combine(consts.LOCAL_FILE_BASE_DIR_PATH, "Updater.runtimeconfig.json"), true);
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Debug("アップデータ コピー失敗", isForcedOutputLog: !_IsLogin());
            LogSingleton.Instance.Error(ex);
            throw;
        }
        LogSingleton.Instance.Debug("アップデータ コピー成功", isForcedOutputLog: !_IsLogin());

        // The detector is created and run on its own thread so `Run` does not hold up the
        // constructor. Handlers are attached before `Run` starts, and `_detector` is assigned on
        // that thread, so it can still be null right after `Start`.
        var thread = new Thread(() =>
        {
            _detector = new WindowsEventDetector();
            _detector.OnPowerModeChanged += _OnPowerModeChanged;
            _detector.OnSessionEnding += _OnSessionEnding;
            _detector.Run();
        });
        thread.Start();
    }
}
