/*
 * Runs a correction pass over automatic backup histories and sends the mail notices that pass
 * calls for, records backups that fell due while the user was logged out, and starts and stops the
 * hosted worker. The correction pass first waits for _dataCorrectionSemaphore. It then reads the
 * connection and notify settings and asks AutoBackupHistoryCorrectionController which histories it
 * corrected. Depending on MailNotifyType it mails once per source or once for the group. The
 * outcome is written back to the notify setting as IsEnableSend, and a finally block frees the
 * semaphore and the _isRunnningAutoBackupHistoryCorrection flag. The logout pass compares the
 * stored active-time window with the current time, creates not-executed histories for the missed
 * dates and saves the window back.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Controllers;
using GalmeRen.Service.Utils;
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

using GalmeRen.API.Models;

namespace GalmeRen.Service
{
    public partial class Worker : Microsoft.Extensions.Hosting.BackgroundService
    {
        /// <summary>
        /// Does nothing unless _IsLogin() is true. The semaphore is held from the end of the wait
        /// loop until the finally block. Exceptions raised in the wait loop are rethrown, while
        /// exceptions raised after it are logged and swallowed.
        /// </summary>
        private async System.Threading.Tasks.Task _AutoBackupHistoryCorrection()
        {
            if (_IsLogin() == true)
            {
                LogSingleton.Instance.Debug("データ補正開始", ".\\GalmeRen.Service\\Worker.cs", "_AutoBackupHistoryCorrection", 1693, !_IsLogin());
                // Set once any mail is attempted. Together with _mailErrCount it decides which
                // SendStatus the finally block writes.
                Boolean mailSendOccured = false;

                try
                {
                    // Cleared both in the wait loop's catch and in the finally block, so it is
                    // true only while this pass is waiting or working.
                    _isRunnningAutoBackupHistoryCorrection = true;
                    Int32 checkCount = 0;
                    // Polls once a minute. The semaphore is taken only when CurrentCount is above
                    // zero, and the loop then exits at once.
                    while (true)
                    {
                        if (_dataCorrectionSemaphore.CurrentCount > 0)
                        {
                            _dataCorrectionSemaphore.Wait();
                            break;
                        }

                        LogSingleton.Instance.Debug("セマフォオブジェクトがロックされています。", ".\\GalmeRen.Service\\Worker.cs", "_AutoBackupHistoryCorrection", 1714, !_IsLogin());

                        // While the semaphore is held by someone else, a running backup resets the
                        // counter and an idle one adds to it.
                        if (_autoBackupController.IsBackupKeepAlive() == false)
                        {
                            LogSingleton.Instance.Debug("バックアップは実行されていません。", ".\\GalmeRen.Service\\Worker.cs", "_AutoBackupHistoryCorrection", 1719, !_IsLogin());
                            checkCount++;

                            // Each check is followed by a 60-second delay, so 32 checks in a row
                            // that find no backup running (about 32 minutes) force a release.
                            // Example: the backup stops at minute 0, the counter reaches 32 on the
                            // 32nd idle check and the semaphore is released, and the next check a
                            // minute later takes it.
                            if (checkCount >= 32)
                            {
                                LogSingleton.Instance.Debug("セマフォオブジェクトを強制解放しました。", ".\\GalmeRen.Service\\Worker.cs", "_AutoBackupHistoryCorrection", 1727, !_IsLogin());
                                _dataCorrectionSemaphore.Release();
                            }
                        }
                        else
                        {
                            LogSingleton.Instance.Debug("バックアップは実行中です。", ".\\GalmeRen.Service\\Worker.cs", "_AutoBackupHistoryCorrection", 1733, !_IsLogin());
                            checkCount = 0;
                        }

                        // Waits 60000 ms, one minute, between checks. No cancellation token is
                        // passed, so only the elapsed time ends the wait.
                        await System.Threading.Tasks.Task.Delay(60000);
                    }
                }
                catch (Exception ex)
                {
                    // Only the wait phase reaches this catch. The finally block below is not
                    // reached from here, so only the flag is cleared before the exception goes
                    // back to the caller.
                    LogSingleton.Instance.Error(ex);
                    _isRunnningAutoBackupHistoryCorrection = false;
                    throw;
                }

                try
                {
                    // Connection settings are read under the empty-string key. A missing or
                    // undeserialisable file is replaced by a fresh default, and the pass continues
                    // with the empty model created here. Other exceptions reach the outer catch,
                    // and its finally still releases the semaphore.
                    CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                    CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
                    try
                    {
                        connectSetting.Copy(connectSettingRepository.LoadDefault(""));
                    }

                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        connectSettingRepository.SaveDefault(new CipheredConnectSettingModel(), "");
                    }

                    catch (MessagePack.MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        connectSettingRepository.SaveDefault(new CipheredConnectSettingModel(), "");
                    }

                    catch (System.Exception)
                    {
                        throw;
                    }

                    // The wait loop can last many minutes, so the login is checked again before
                    // the account's terminal auth id is copied into _injectionModel.
                    if (_IsLogin() == true)
                    {
                        _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                        _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
                    }

                    var notifySetting = new GalmeRen.Core.Models.CipheredNotifySettingModel();
                    CipheredNotifySettingModelRepository notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();

                    try
                    {
                        // Uses the same fallback as the connection settings, but keyed by the
                        // account id.
                        notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));
                    }

                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                    }

                    catch (MessagePack.MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                    }

                    catch (System.Exception)
                    {
                        throw;
                    }

                    AutoBackupHistoryCorrectionController controller = new AutoBackupHistoryCorrectionController();
                    // A null or empty result means nothing was corrected. No mail is sent and
                    // _correctionCount is not touched.
                    System.Collections.Generic.List<AutoBackupHistoryCorrectionController.DataCorrectList> DataCorrectList = await controller.ExecCorrectionAsync(_injectionModel.AccountId, notifySetting, connectSetting);

                    if (DataCorrectList != null && DataCorrectList.Any())
                    {
                        var backupSetting = await _LoadBackupSetting();

                        AutoBackupHistoryListModelRepository autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
                        // EachBackup mails one notice per backup source that has a correction, and
                        // AllBackupFinished mails one notice for the whole group. Any other
                        // setting, including mail turned off, only counts the pass.
                        if (notifySetting.IsEnableMailNotify == true && GalmeRen.Core.Models.MailNotifyType.EachBackup == notifySetting.MailNotifyType)
                        {
                            // Gathers failures across all sources so that _mailErrCount rises by
                            // at most one per pass, however many mails fail. For example, three
                            // failing sources add 1.
                            Boolean mailSendErroOccured = false;
                            // The index produced by Select is not used in the loop body.
                            foreach ((Core.Models.BackupSourceModel backupSource, int index) in backupSetting.BackupSourceList.Select((backupSource, index) => (backupSource, index)))
                            {
                                System.Guid guid = Guid.Empty;
                                String ClientAutoBackupId = String.Empty;
                                // Only the first correction entry whose ClientAutoBackupId matches
                                // the source is used. _correctionCount rises once per matched
                                // source.
                                foreach (AutoBackupHistoryCorrectionController.DataCorrectList item in DataCorrectList)
                                {
                                    if (backupSource.ClientAutoBackupId == item.ClientAutoBackupId)
                                    {
                                        guid = item.Guid;
                                        ClientAutoBackupId = item.ClientAutoBackupId;
                                        _correctionCount++;
                                        break;
                                    }
                                }

                                // String.Empty marks that no entry matched, so the source is
                                // skipped. An entry whose ClientAutoBackupId is itself empty is
                                // skipped the same way.
                                if (ClientAutoBackupId == string.Empty)
                                {
                                    continue;
                                }

                                GalmeRen.Core.Controllers.Notify.MailNotifyController mailNotifyController = new GalmeRen.Core.Controllers.Notify.MailNotifyController();

                                // Loads the history by account, the entry's Guid and the source's
                                // id. A null history sends nothing.
                                GalmeRen.Core.Models.AutoBackupIndividualHistoryModel individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(_injectionModel.AccountId, guid, ClientAutoBackupId);
                                if (individualHistory is not null)
                                {
                                    // Mail goes out only for histories that have ended (completed or not).
                                    // Other states are left without a notice.
                                    if (individualHistory.Status is GalmeRen.Core.Const.BackupHistoryStatus.Completed or GalmeRen.Core.Const.BackupHistoryStatus.Incompleted)
                                    {
                                        // Set before the send, so a failed attempt still counts as
                                        // mail sent. With no errors the status becomes Success,
                                        // but any counted error makes Failed win.
                                        mailSendOccured = true;
                                        try
                                        {
                                            // The send runs on the thread pool through Task.Run. A
                                            // false return only means the success line is not
                                            // logged, and it is not counted as an error.
                                            if (await System.Threading.Tasks.Task.Run(() => mailNotifyController.SendEachBackupMail(notifySetting, connectSetting, _injectionModel.AccountId, individualHistory)) == true)
                                            {
                                                LogSingleton.Instance.Info(GalmeRen.Core.Const.MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了.Message());
                                            }
                                        }
                                        catch (System.Net.Http.HttpRequestException ex)
                                        {
                                            LogSingleton.Instance.Debug(ex);
                                            // The type comparison is exact, so an inner exception
                                            // of a type derived from SocketException gets the
                                            // generic failure message instead.
                                            if (ex.InnerException is not null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                                            {
                                                LogSingleton.Instance.Error(GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断.Message());
                                                mailSendErroOccured = true;
                                            }
                                            else
                                            {
                                                LogSingleton.Instance.Error(GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                                mailSendErroOccured = true;
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            LogSingleton.Instance.Debug(ex);
                                            LogSingleton.Instance.Error(GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                            mailSendErroOccured = true;
                                        }
                                    }
                                }
                            }
                            if (mailSendErroOccured)
                            {
                                _mailErrCount++;
                            }
                        }
                        else if (notifySetting.IsEnableMailNotify == true && GalmeRen.Core.Models.MailNotifyType.AllBackupFinished == notifySetting.MailNotifyType)
                        {
                            // Takes the Guid of the first entry only. The list is known to be
                            // non-empty here, so guid is always set, and _correctionCount rises by
                            // one for the whole group.
                            System.Guid guid = Guid.Empty;
                            foreach (AutoBackupHistoryCorrectionController.DataCorrectList item in DataCorrectList)
                            {
                                guid = item.Guid;
                                _correctionCount++;
                                break;
                            }

                            GalmeRen.Core.Controllers.Notify.MailNotifyController mailNotifyController = new GalmeRen.Core.Controllers.Notify.MailNotifyController();
                            // Reads the group's history by account and Guid. Only a Completed or
                            // Incompleted status leads to a mail.
                            GalmeRen.Core.Models.AutoBackupHistoryModel groupHistory = autoBackupHistoryRepository.LoadAutoBackupHistory(_injectionModel.AccountId, guid);
                            if (groupHistory.Status is GalmeRen.Core.Const.BackupHistoryStatus.Completed or GalmeRen.Core.Const.BackupHistoryStatus.Incompleted)
                            {
                                mailSendOccured = true;
                                try
                                {
                                    if (await System.Threading.Tasks.Task.Run(() => mailNotifyController.SendBulkBackupMail(notifySetting, connectSetting, _injectionModel.AccountId, groupHistory)) == true)
                                    {
                                        LogSingleton.Instance.Info(GalmeRen.Core.Const.MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了.Message());
                                    }
                                }
                                catch (System.Net.Http.HttpRequestException ex)
                                {
                                    LogSingleton.Instance.Debug(ex);
                                    if (ex.InnerException is not null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                                    {
                                        LogSingleton.Instance.Error(GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断.Message());
                                        // Here each failure adds to _mailErrCount directly. Only
                                        // one send happens, so the count rises by at most one.
                                        _mailErrCount++;
                                    }
                                    else
                                    {
                                        LogSingleton.Instance.Error(GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                        _mailErrCount++;
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    LogSingleton.Instance.Debug(ex);
                                    LogSingleton.Instance.Error(GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                    _mailErrCount++;
                                }
                            }
                        }
                        else
                        {
                            // Mail notice is off or set to another type, so the whole corrected
                            // set counts as a single correction.
                            _correctionCount++;
                        }
                    }
                    else
                    {
                        LogSingleton.Instance.Debug("補正対象なし");
                    }
                }

                catch (Exception ex)
                {
                    // The error is logged and swallowed. The finally block below runs in every
                    // case, including when this catch was taken.
                    LogSingleton.Instance.Error(ex);
                }
                finally
                {
                    // The notify setting is read anew because the earlier one is scoped to the try
                    // block and may never have been loaded if an earlier step threw.
                    var notifySetting = new GalmeRen.Core.Models.CipheredNotifySettingModel();
                    CipheredNotifySettingModelRepository notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();

                    try
                    {
                        try
                        {
                            notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));
                        }

                        catch (FileNotExistException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                        }

                        catch (MessagePack.MessagePackSerializationException ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                        }

                        // _mailErrCount is a field and is not reset in this method, so an error
                        // counted in an earlier pass still yields Failed. When no mail was
                        // attempted and no error was counted, IsEnableSend keeps the value just
                        // loaded.
                        if (_mailErrCount > 0)
                        {
                            notifySetting.IsEnableSend = SendStatus.Failed;
                        }
                        else if (mailSendOccured == true)
                        {
                            notifySetting.IsEnableSend = SendStatus.Success;
                        }

                        // Saved even when a fallback default was written just above, so the
                        // default file ends up carrying the new status.
                        notifySettingRepository.SaveDefault(notifySetting, _injectionModel.AccountId);
                    }
                    catch (System.Exception)
                    {
                    }

                    // Any error in the status update is dropped so these two steps still run. The
                    // flag is cleared before the semaphore is released.
                    _isRunnningAutoBackupHistoryCorrection = false;
                    // Balances the Wait in the polling loop. This point is reached only after that
                    // Wait succeeded, since failures before it leave through the rethrow.
                    _dataCorrectionSemaphore.Release();
                }

                LogSingleton.Instance.Debug("データ補正終了", ".\\GalmeRen.Service\\Worker.cs", "_AutoBackupHistoryCorrection", 2053, !_IsLogin());
            }
        }

        /// <summary>
        /// Does nothing unless logged in. When logged in, the active-time model is always saved
        /// back under the empty-string key, even if nothing was rerun.
        /// </summary>
        private async System.Threading.Tasks.Task _CreateNotExecutedHistoriesByLogout()
        {
            if (_IsLogin() == true)
            {
                var repository = SettingFileRepositoryFactory.CreateActiveTimeModelRepository();
                var model = repository.Load();
                // True when the stored end time is later than the start time. For example,
                // StartingAt 09:00 and EndedAt 17:30 give true, while equal values give false.
                var isRerun = model.EndedAt > model.StartingAt;

                // Taken before any slow step so that StartingAt records when this pass began.
                var startTime = DateTime.Now;
                if (isRerun == true)
                {
                    var backupSetting = await _LoadBackupSetting();
                    if (backupSetting != null)
                    {
                        // ToLocalTime leaves Local values unchanged and treats Utc or Unspecified
                        // values as UTC when converting. startTime comes from DateTime.Now and is
                        // already local.
                        var dates = _EnumerateNotExecutedDates(model.EndedAt.ToLocalTime(), startTime.ToLocalTime(), backupSetting);
                        // Stored in a field whether or not dates were found, so later checks see
                        // the outcome of this pass.
                        _hasNotExecutedDuringSleep = dates.Any();

                        if (_hasNotExecutedDuringSleep)
                        {
                            try
                            {
                                LogSingleton.Instance.Debug("ログアウト中の未実行履歴作成開始");
                                await _CreateNotExecutedHistoriesAsync(dates, backupSetting);
                                // The window is moved forward only after the histories were
                                // created. If creation throws, the old window is saved unchanged
                                // by the call below.
                                model.EndedAt = DateTime.Now;
                                model.StartingAt = startTime;
                                LogSingleton.Instance.Debug("ログアウト中の未実行履歴作成終了");
                            }
                            catch (System.Exception ex)
                            {
                                LogSingleton.Instance.Error(ex);
                            }
                        }
                    }
                }
                repository.SaveDefault(model, "");
            }
        }

        /// <summary>
        /// Reports Running before base.StartAsync, which launches ExecuteAsync, so the state change
        /// is handled before the background loop begins.
        /// </summary>
        public async override System.Threading.Tasks.Task StartAsync(CancellationToken cancellationToken)
        {
            LogSingleton.Instance.Debug("開始", ".\\GalmeRen.Service\\Worker.cs", "StartAsync", 2114, !_IsLogin());
            await _OnStateChanged(ServiceControllerStatus.Running);
            await base.StartAsync(cancellationToken);
        }

        public async override System.Threading.Tasks.Task StopAsync(CancellationToken cancellationToken)
        {
            LogSingleton.Instance.Debug("開始", ".\\GalmeRen.Service\\Worker.cs", "StopAsync", 2126, !_IsLogin());
            // Timers are disposed and _ctsForServiceFunctions is cancelled before base.StopAsync,
            // which waits for ExecuteAsync to end or for the passed token to fire.
            await _OnStateChanged(ServiceControllerStatus.Stopped);
            _loginSessionTimer?.Dispose();
            _updateTimer?.Dispose();
            _ctsForServiceFunctions.Cancel();
            await base.StopAsync(cancellationToken);
            // The detector is closed, disposed and set to null. Setting it to null lets a repeated
            // stop skip this block.
            if (null != _detector)
            {
                _detector.Close();
                _detector.Dispose();
                _detector = null;
            }
            // Disposed last, once base.StopAsync has returned.
            GalmeRen.API.Repositories.HttpClientManager.Dispose();
        }
    }
}
