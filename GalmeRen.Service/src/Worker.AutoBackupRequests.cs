/*
 * Handles manual backup requests and status queries for the worker. The manual-run method loads
 * the backup, login, connect, tool and notify settings and refreshes the session id. It then
 * claims the running state through ExecutingServiceFunction and starts a BackupRequestExecutor on
 * a background task, returning acceptance at once. The resume and status methods read the shared
 * _autoBackupController, which holds the current client auto-backup id, the per-target statuses
 * and the live file and target counters. The notify, error and correction getters drain shared
 * fields: each call returns what has built up and resets it, so a later call sees only newer
 * entries.
 */
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Threading.Channels;
using Google.Protobuf;
using log4net.Appender;
using MessagePack;
using Microsoft.Extensions.Hosting;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Notify;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Controllers;
using GalmeRen.Service.Controllers.Delete;
using GalmeRen.Service.Utils;

namespace GalmeRen.Service;

/// <summary>
/// サーバー側の自動バックアップ実行タスクすのベースとなるワーカー
/// </summary>
public partial class Worker : BackgroundService
{
    /// <summary>
    /// 手動実行
    /// </summary>
    /// <returns></returns>
    private async Task<AutoBackupCommanderResult> _ManualExecAutoBackupAllAsync(ManualRequest request)
    {
        // The result starts at its defaults, and every early return below sets IsAccepted to false
        // with an ErrorCode. Only the path that reaches the end of the method sets IsAccepted to
        // true. Exceptions that are rethrown from the setting loads reach the caller instead of
        // producing a result.
        AutoBackupCommanderResult result = new AutoBackupCommanderResult();

        // なぜかシリアライザで正常に読み込みが出来ない場合があるため、初期値を作らせてそのまま上書きさせない


        // こっちの関数内でやらないとダメだめだった
        BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
        // If the load below fails with a missing file or a MessagePack error, this fresh instance
        // stays in use for the rest of the method. That matches the default model that gets
        // written back to disk.
        BackupSettingModel backupSetting = new BackupSettingModel();

        // Login is attempted before any file is read, because the backup setting load below is
        // keyed by the logged-in account id taken from _accountConnectSetting.
        if (!_IsLogin())
        {
            await _ExecLoginAsync(null, null);
        }

        try
        {
            // A missing or unreadable file is logged and replaced on disk with a default model,
            // and the method carries on. Any other exception is logged and rethrown, so the caller
            // gets no result.
            backupSetting = backupSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId);
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Error(ex);
            backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
        }
        catch (MessagePackSerializationException ex)
        {
            // ファイル内容が破損していた場合。
            LogSingleton.Instance.Error(ex);
            backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
        }
        catch (System.Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }

        // 自動バックアップ処理は直列実行のため、自動实行中は、自動バックアップ、Flets手動、uRadio手動、uRadioタスクトレイが実行不可
        if (_autoBackupController.IsRunngingAutoBackup)
        {
            LogSingleton.Instance
                .Debug($"自動バックアップ実行中の為、個別の手動実行はできません", isForcedOutputLog: !_IsLogin());

            // This refusal comes only after the backup setting file has been loaded, and possibly
            // rewritten with a default. A refused request can therefore still have reset a corrupt
            // file.
            result.IsAccepted = false;
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyRunngingAutoBackup;
            return result;
        }

        CipheredLoginSettingModelRepository loginSettingRepository =
            SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
        try
        {
            // Loaded values go into the shared _loginSetting through Copy. On a missing or corrupt
            // file a default is saved, but nothing is copied, so _loginSetting keeps whatever it
            // held before.
            _loginSetting.Copy(loginSettingRepository.LoadDefault());
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Error(ex);
            loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
        }
        catch (MessagePackSerializationException ex)
        {
            // ファイル内容が破損していた場合。
            LogSingleton.Instance.Error(ex);
            loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
        }
        catch (System.Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }

        CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        CipheredConnectSettingModel connectSetting;
        try
        {
            // A missing connect file is not replaced with a default. The request is refused with
            // SettingFileFraud, because later steps need connectSetting for the session check and
            // the executor. Any other failure, including a MessagePack error, is rethrown.
            connectSetting = connectSettingRepository.LoadDefault();
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Error(ex);
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.SettingFileFraud;
            result.IsAccepted = false;
            return result;
        }
        catch (System.Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }


        // ログイン時点でAuthenticationResultModel.TerminalAuthIdを取る。
        if (_IsLogin() && this._injectionModel.AuthType == AuthenticationType.TerminalAuth)
        {
            // For terminal authentication, _accountConnectSetting is refreshed from the connect
            // file just loaded, for the injected account. Its terminal auth id is copied into
            // _injectionModel before the session check sends that model.
            _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
            _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
        }

        using (var loginSessionCheckClient =
            new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol))
        {
            // The session check runs inside CommonUtil.ExecuteApiWithRetryAsync, using the
            // protocol from the connect setting. The session id it returns replaces
            // _injectionModel.SessionId, which later calls that carry _injectionModel will use.
            // The using block disposes the client once the call finishes.
            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                var response = await loginSessionCheckClient.GetAsync(_injectionModel);
                _injectionModel.SessionId = response.SessionId;
            });
        }

        // リクエストされた端末内の自動バックアップIDのバックアップ元
        BackupSourceModel? backupSource = backupSetting.BackupSourceList.FirstOrDefault(bs => bs.ClientAutoBackupId == request.ClientAutoBackupId);
        if (backupSetting == null)
        {
            LogSingleton.Instance
                .Debug($"バックアップ元フォルダがありません", isForcedOutputLog: !_IsLogin());

            result.IsAccepted = false;
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
            return result;
        }

        // ツール詳細設定
        ToolSettingModel toolSettingModel = new ToolSettingModel();
        ToolSettingModelRepository toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
        try
        {
            // Unlike the other settings, any failure here refuses the request instead of saving a
            // default file. The tool setting is keyed by _injectionModel.AccountId rather than by
            // the logged-in account id used for the backup setting.
            toolSettingModel.Copy(toolSettingRepository.LoadDefault(_injectionModel.AccountId));
        }
        catch (System.Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            result.IsAccepted = false;
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
            return result;
        }

        CipheredNotifySettingModelRepository notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
        CipheredNotifySettingModel notifySetting = new CipheredNotifySettingModel();
        try
        {
            // This follows the same pattern as the backup setting. On a missing or corrupt file a
            // default is saved and notifySetting stays the fresh instance created above; other
            // exceptions are rethrown.
            notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Error(ex);
            notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
        }
        catch (MessagePackSerializationException ex)
        {
            // ファイル内容が破損していた場合。
            LogSingleton.Instance.Error(ex);
            notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
        }
        catch (System.Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }

        // 動作している事になっていたら斬る
        ExecutingServiceState stateToExec = ExecutingServiceState.NowRunngingBackup;
        // A null result means the switch to NowRunngingBackup was made and the run may go ahead. A
        // non-null value is treated as the state that blocks this request, and it is turned into
        // both the log text and the error code returned.
        ExecutingServiceState? canExecstateMessage = ExecutingServiceFunction.Instance.TryChangeState(stateToExec);
        if (canExecstateMessage != null)
        {
            // 既に実行中
            LogSingleton.Instance
                .Debug(ExecutingServiceFunction.ToLogMessage((ExecutingServiceState)canExecstateMessage));

            result.IsAccepted = false;
            result.ErrorCode = ExecutingServiceFunction.ToErrorCode((ExecutingServiceState)canExecstateMessage);
            return result;
        }
        // A new token source is created for every accepted run and replaces the previous one.
        // _ResumeEachBackup cancels whichever source is current at that moment.
        _cancellationTokenSource = new CancellationTokenSource();


        // 別スレッド稼働させたいので、ここでのAWAITは意図的にやってない
        _ = Task.Run(async () =>
        {
            // The executor gets every setting loaded above, plus stateToExec, the state that was
            // claimed through ExecutingServiceFunction.
            var executor = new BackupRequestExecutor(this, this.GetMultiplicity());
            await executor.Execute(request, connectSetting, backupSetting, toolSettingModel, notifySetting, stateToExec);
        });

        result.IsAccepted = true;
        result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None;
        return result;
    }

    /// <summary>
    /// 個別バックアップの再開
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    private AutoBackupCommanderResult _ResumeEachBackup(ManualRequest x)
    {
        // IsAccepted starts as false, so both checks below refuse the request simply by setting an
        // ErrorCode and returning.
        AutoBackupCommanderResult result = new AutoBackupCommanderResult
        {
            ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None,
            IsAccepted = false
        };


        // A resume is honoured only while an auto backup run is active, and only for the target
        // the controller is processing right now.
        if (!_autoBackupController.IsRunngingAutoBackup)
        {
            LogSingleton.Instance
                .Debug($"自動バックアップされていない", isForcedOutputLog: !_IsLogin());
            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.IsNotRunngingAutoBackup;
            return result;
        }


        if (x.ClientAutoBackupId != this._autoBackupController.CurrentClientAutoBackupId)
        {
            LogSingleton.Instance
                .Debug($"リクエストIDが異なる,x.ClientAutoBackupId:{x.ClientAutoBackupId},_autoBackupController.CurrentClientAutoBackupId:{this._autoBackupController.CurrentClientAutoBackupId}", isForcedOutputLog: !_IsLogin());

            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
            return result;
        }

        // The controller is told to resume the target first. Then the token source created by the
        // last accepted manual run is cancelled.
        _autoBackupController.ResumeEachBackup(x.ClientAutoBackupId);
        _cancellationTokenSource.Cancel();

        // ステータスチェックしてないが実行はした
        result.IsAccepted = true;
        return result;
    }

    /// <summary>
    /// 個別バックアップの再開
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    private AutoBackupCommanderResult _ResumeEachBackup_Some(ManualRequest x)
    {
        // This variant differs from _ResumeEachBackup in two ways. It requires the target's own
        // status to be Paused rather than requiring an active run, and it does not cancel
        // _cancellationTokenSource.
        AutoBackupCommanderResult result = new AutoBackupCommanderResult
        {
            ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None,
            IsAccepted = false
        };

        if (this._autoBackupController.AutoBackupTargetStatuses[x.ClientAutoBackupId] !=
            AutoBackupExecStatus.Paused)
        {
            LogSingleton.Instance
                .Debug($"一時停止中ではない,x.ClientAutoBackupId:{x.ClientAutoBackupId}", isForcedOutputLog: !_IsLogin());

            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.IsNotPausedAutoBackup;
            return result;
        }

        // Even when the target is paused, it must also be the controller's current target before
        // the resume is passed on.
        if (x.ClientAutoBackupId != this._autoBackupController.CurrentClientAutoBackupId)
        {
            LogSingleton.Instance
                .Debug($"リクエストIDが異なる,x.ClientAutoBackupId:{x.ClientAutoBackupId},_autoBackupController.CurrentClientAutoBackupId:{this._autoBackupController.CurrentClientAutoBackupId}", isForcedOutputLog: !_IsLogin());


            result.ErrorCode = AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.NotExistRequestClientAutoBackupId;
            return result;
        }

        _autoBackupController.ResumeEachBackup(x.ClientAutoBackupId);

        result.IsAccepted = true;
        return result;
    }


    /// <summary>
    /// 個別バックアップの実行状況
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    private EachAutoBackupStatusResult _GetExecEachResult(ManualRequest x)
    {
        // With no controller, the status is reported as None with zero counts.
        if (this._autoBackupController == null)
        {
            return new EachAutoBackupStatusResult
            {
                Status = EachAutoBackupStatusCode.None,
                CurrentFileCount = 0,
                MaxFileCount = 0,
            };
        }

        // For a target other than the current one, the answer comes from AutoBackupTargetStatuses.
        // Waiting and Completed give None with zeros. Any other status throws
        // GalmeRenAppException, which is caught and logged, and also gives None. A missing key
        // gives None as well. A non-current target is therefore always reported as None with zero
        // counts, and only the logging differs.
        if (x.ClientAutoBackupId != this._autoBackupController.CurrentClientAutoBackupId)
        {
            // 要求されたIDが実行中と一致しなかった場合は、単体の実行状況から求める
            try
            {
                var eachExecResutl = this._autoBackupController.AutoBackupTargetStatuses[x.ClientAutoBackupId];
                switch (eachExecResutl)
                {
                    case AutoBackupExecStatus.Waiting:
                        return new EachAutoBackupStatusResult
                        {
                            Status = EachAutoBackupStatusCode.None,
                            CurrentFileCount = 0,
                            MaxFileCount = 0
                        };

                    case AutoBackupExecStatus.Completed:
                        return new EachAutoBackupStatusResult
                        {
                            Status = EachAutoBackupStatusCode.None,
                            CurrentFileCount = 0,
                            MaxFileCount = 0
                        };

                    default:
                        throw new GalmeRenAppException();
                }
            }
            catch (KeyNotFoundException)
            {
                // たま～に再開のタイミングと被って数え間違いって「System.Collections.Generic.KeyNotFoundException」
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

        // 連想配列の値そのもの
        EachAutoBackupStatusResult result = new EachAutoBackupStatusResult();

        // For the current target, the counts come from the controller's live counters. For
        // example, Running with 40 done, 2 retried and 100 in total reports 40, 2 and 100.
        // Completed is reported as None but keeps the final counts. None and Preparing report
        // zeros. A status outside these five leaves the default-constructed result.
        switch (this._autoBackupController.ExecStatus)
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
        }

        return result;
    }

    /// <summary>
    /// 自動バックアップの実行状況
    /// </summary>
    /// <returns></returns>
    private CurrentAutoBackupDetailResult _GetExecAllResult()
    {
        // 連想配列の値そのもの
        CurrentAutoBackupDetailResult result = new CurrentAutoBackupDetailResult()
        {
            Status = EachAutoBackupStatusCode.None,
            CurrentExecutingClientAutoBackupId = string.Empty,
            CurrentExecutingName = string.Empty,
            CurrentObjectCount = 0,
            MaxObjectCount = 0,
            CurrentExecutedBackupTargetCount = 0,
            MaxBackupTargetCount = 0
        };

        switch (this._autoBackupController.ExecStatus)
        {
            // The None branch leaves the id and name empty. Preparing reports the target progress
            // but zero object counts. Running, Completed and Paused copy every counter, with
            // Completed shown as None, the same way _GetExecEachResult reports it.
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
        }

        return result;
    }

    /// <summary>
    /// 通知一覧取得
    /// </summary>
    /// <returns></returns>
    private NotifyListResult _GetNotifyList()
    {
        NotifyListResult result = new NotifyListResult();

        // Each entry is cloned into the result, and then _notifyList is cleared. Each notification
        // is therefore handed out once: a second call returns only entries added after the first.
        foreach (var x in this._notifyList)
        {
            result.NotifyResults.Add(x.Clone());
        }

        this._notifyList.Clear();

        return result;
    }

    /// <summary>
    /// バックアップエラー一覧取得
    /// </summary>
    /// <returns></returns>
    private BackupErrorListResult _GetBackupErrorList()
    {
        BackupErrorListResult result = new BackupErrorListResult();

        // This works like _GetNotifyList. Errors are cloned out and _backupErrorList is cleared,
        // so a given error appears in only one result.
        foreach (var x in this._backupErrorList)
        {
            result.BackupErrorResults.Add(x.Clone());
        }

        this._backupErrorList.Clear();

        return result;
    }

    /// <summary>
    /// 補正件数の取得
    /// </summary>
    /// <returns></returns>
    private CorrectionResult _GetCorrectionCount()
    {
        CorrectionResult result = new CorrectionResult();

        // The count is read and then reset to zero. For example, if 5 corrections have built up,
        // this call returns 5 and the next returns 0 unless new corrections were added in between.
        result.CorrectionCount = this._correctionCount;

        this._correctionCount = 0;

        return result;
    }

    /// <summary>
    /// 削除実行状況の取得
    /// </summary>
    /// <returns></returns>
    private CurrentDeleteResult _GetExecDeletion()
    {
        CurrentDeleteResult result = new CurrentDeleteResult()
        {
            Status = CurrentDeleteResult.Types.EnumDeleteStatusCode.None,
            CurrentExecutingName = string.Empty,
            CurrentDeletedFailureCount = 0,
            CurrentDeletedSuccessCount = 0,
            CurrentExecutedDeleteCount = 0,
            MaxDeletedTargetCount = 0
        };

        // Only Preparing and Running change the defaults. Preparing reports only the status.
        // Running copies the name and counters, with CurrentExecutedDeleteCount taken from
        // CurrentDeletedTargetCount. Any other controller status is reported as None with zero
        // counts and an empty name.
        switch (this._execDeleteFileFolderListController.ExecStatus)
        {
            case CurrentDeleteResult.Types.EnumDeleteStatusCode.Preparing:
                result.Status = this._execDeleteFileFolderListController.ExecStatus;
                break;
            case CurrentDeleteResult.Types.EnumDeleteStatusCode.Running:
                result.Status = this._execDeleteFileFolderListController.ExecStatus;
                result.CurrentExecutingName = _execDeleteFileFolderListController.CurrentExecutingName ?? string.Empty;
                result.CurrentDeletedFailureCount = _execDeleteFileFolderListController.CurrentDeletedFailureCount;
                result.CurrentDeletedSuccessCount = _execDeleteFileFolderListController.CurrentDeletedSuccessCount;
                result.CurrentExecutedDeleteCount = _execDeleteFileFolderListController.CurrentDeletedTargetCount;
                result.MaxDeletedTargetCount = _execDeleteFileFolderListController.MaxDeletedTargetCount;
                break;
        }

        return result;
    }
}
