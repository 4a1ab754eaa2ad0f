/*
 * Handles power events, the login-session timer, tool-setting loading and manual backup requests
 * for the worker service. The resume handler and the session timer share
 * _HeartbeatAndPowerModeResumeSemaphore, so neither runs while the other holds it.
 * _lastSleepingTime links a Suspend to the following Resume, which uses both times to create
 * histories for automatic backups missed during sleep. BackupRequestExecutor sets the controller's
 * parallelism, runs a manual backup and then writes the mail send result into a freshly loaded
 * notify setting.
 */
using System.Net;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using Microsoft.Win32;

namespace GalmeRen.Service;

public partial class Worker : BackgroundService
{
    /// <summary>
    /// スリープ・スリープ解除時
    /// </summary>
    private async void _OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        // This handler and the timer callback below are async void, so their exceptions have to be
        // caught inside. One that escapes does not return to any caller and can end the process.
        switch (e.Mode)
        {
            case PowerModes.Suspend:
                LogSingleton.Instance.Info(MessagesForUsers.I_SVC_090001__スリープチェック__コンピュータがスリープ状態に移行.Message(), isForcedOutputLog: !_IsLogin());
                // Kept for the next Resume; a second Suspend before a Resume overwrites it with
                // the later time.
                _lastSleepingTime = DateTime.Now;
                break;

            case PowerModes.Resume:
                LogSingleton.Instance.Info(MessagesForUsers.I_SVC_090002__スリープチェック__コンピュータがスリープ状態から復帰.Message(), isForcedOutputLog: !_IsLogin());
                // ハートビート（ログインセッション確認）と同時に実行しない
                await _HeartbeatAndPowerModeResumeSemaphore.WaitAsync();
                try
                {
                    // DateTime.MinValue means no suspend is pending. A Resume with no preceding
                    // Suspend, or one that arrives while logged out, creates no histories, and the
                    // finally block resets the mark either way.
                    if (_IsLogin() && _lastSleepingTime is DateTime sleepingTime && sleepingTime != DateTime.MinValue)
                    {
                        var backupSetting = await _LoadBackupSetting();
                        if (backupSetting != null)
                        {
                            // スリープ中に実行されなかった自動バックアップの日時
                            var dates = _EnumerateNotExecutedDates(sleepingTime, DateTime.Now, backupSetting);
                            // Set only on this path; when logged out, or when no backup setting
                            // loads, the previous value is kept.
                            _hasNotExecutedDuringSleep = dates.Any();
                            if (_hasNotExecutedDuringSleep)
                            {
                                await _CreateNotExecutedHistoriesAsync(dates, backupSetting);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
                finally
                {
                    _lastSleepingTime = DateTime.MinValue;
                    _HeartbeatAndPowerModeResumeSemaphore.Release();
                }
                break;
        }
    }

    /// <summary>
    /// ログインセッションの期限を確認し、切れていれば再ログインする（タイマーから定期実行）
    /// </summary>
    private async void _ExecFetchLoginSessionByTimer(object stateInfo)
    {
        // The login check comes before taking the semaphore, so a logged-out tick returns without
        // waiting and without releasing it.
        if (!_IsLogin())
        {
            return;
        }

        await _HeartbeatAndPowerModeResumeSemaphore.WaitAsync();
        try
        {
            var connectSetting = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository().LoadDefault();
            using (var loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol))
            {
                var response = await loginSessionCheckClient.GetAsync(_injectionModel);
                // The session ID from the check replaces the one in the shared injection model
                // that later API calls receive.
                _injectionModel.SessionId = response.SessionId;
            }
        }
        catch (ApiErrorException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            // セッション切れのため再ログイン
            LogSingleton.Instance.Debug(ex);
            try
            {
                // Re-login runs while the semaphore is still held, so a pending resume handler
                // waits until it finishes; re-login failures are only logged.
                await _ExecLoginAsyncBySessionOut();
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
            }
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
        }
        finally
        {
            _HeartbeatAndPowerModeResumeSemaphore.Release();
        }
    }

    /// <summary>
    /// ツール詳細設定の読み込み（ファイルがない・壊れている場合は既定値で保存し直す）
    /// </summary>
    private ToolSettingModel LoadToolSetting()
    {
        // A fresh model is filled by Copy from the loaded one. On a missing or undeserialisable
        // file, defaults are saved back and this untouched default model is returned; other
        // exceptions propagate to the caller.
        var toolSetting = new ToolSettingModel();
        var toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
        try
        {
            toolSetting.Copy(toolSettingRepository.LoadDefault(_injectionModel.AccountId));
        }
        catch (Exception ex) when (ex is FileNotExistException || ex is MessagePackSerializationException)
        {
            LogSingleton.Instance.Error(ex);
            toolSettingRepository.SaveDefault(new ToolSettingModel(), _injectionModel.AccountId);
        }
        return toolSetting;
    }

    /// <summary>
    /// 手動の自動バックアップ（端末内の自動バックアップID指定）を実行する
    /// </summary>
    /// <param name="worker">実行状況・通知一覧を持つワーカー</param>
    /// <param name="multiplicity">アップロードの実行多重度</param>
    private class BackupRequestExecutor(Worker worker, int multiplicity)
    {
        public async Task Execute(
            ManualRequest request,
            CipheredConnectSettingModel connectSetting,
            BackupSettingModel backupSetting,
            ToolSettingModel toolSetting,
            CipheredNotifySettingModel notifySetting,
            ExecutingServiceState stateToExec)
        {
            var controller = worker._autoBackupController;
            // Writes the shared controller's parallelism before each run, so the parallel file
            // upload in ExecEachBackupAsync uses the value set most recently here.
            controller._parallelProcessesCount = multiplicity;
            try
            {
                await controller.ExecManuallyBackupAsync(
                    connectSetting,
                    worker._injectionModel,
                    backupSetting,
                    request.ClientAutoBackupId,
                    toolSetting,
                    notifySetting,
                    worker._notifyList,
                    worker._backupErrorList,
                    worker._dataCorrectionSemaphore,
                    worker._cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            finally
            {
                // The executing state is removed even when the backup threw.
                ExecutingServiceFunction.Instance.RemoveExecutingState(stateToExec);

                // メール送信結果は読み込み直した通知設定に保存する
                var accountId = worker._injectionModel.AccountId;
                var notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
                try
                {
                    // A missing or corrupt notify file leaves this as a new model, which is still
                    // saved below, so the file is rewritten from defaults plus the send result.
                    var savedNotifySetting = new CipheredNotifySettingModel();
                    try
                    {
                        savedNotifySetting.Copy(notifySettingRepository.LoadDefault(accountId));
                    }
                    catch (Exception ex) when (ex is FileNotExistException || ex is MessagePackSerializationException)
                    {
                        LogSingleton.Instance.Error(ex);
                    }

                    // Only Failed and Success change IsEnableSend; any other MailSendError keeps
                    // the loaded value, but the setting is saved regardless. Each Failed also adds
                    // one to _mailErrCount.
                    if (controller.MailSendError == SendStatus.Failed)
                    {
                        savedNotifySetting.IsEnableSend = SendStatus.Failed;
                        worker._mailErrCount++;
                    }
                    else if (controller.MailSendError == SendStatus.Success)
                    {
                        savedNotifySetting.IsEnableSend = SendStatus.Success;
                    }
                    notifySettingRepository.SaveDefault(savedNotifySetting, accountId);
                }
                catch (Exception ex)
                {
                    // Catching here keeps a failed load or save inside the finally block from
                    // throwing out of Execute.
                    LogSingleton.Instance.Error(ex);
                }
            }
        }
    }
}
