/*
 * Removes log and CSV files more than 90 days old, records when the service starts and stops, and
 * fills in backup history for scheduled runs that were missed while it was stopped. A stop, from a
 * Stopped status or an OS session ending, writes EndedAt to the active-time model. A Running
 * status compares EndedAt with StartingAt and lists the missed dates in between.
 * _CreateNotExecutedHistoriesAsync then writes a NotExecute history group for each missed date,
 * can mail about it, and stores the resulting send status. The methods share _injectionModel for
 * the account, _hasNotExecutedDuringSleep, and the _mailErrCount failure counter.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Notify;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Net.Http;
using GalmeRen.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using MessagePack;
using GalmeRen.Exceptions;
namespace GalmeRen.Service
{
    public partial class Worker : BackgroundService
    {
        /// <summary>
        /// ログインしていないとログを追加しない
        /// </summary>
        private bool _IsLogin()
        {
            // A blank or missing account id means not logged in. The null-conditional also covers
            // a null _injectionModel.
            if (string.IsNullOrWhiteSpace(_injectionModel?.AccountId))
            {
                return false;
            }
            else if (CoreConstFactory.Const.APP_MODE != AppMode.PRO && _injectionModel.AuthType == AuthenticationType.TerminalAuth && string.IsNullOrWhiteSpace(_injectionModel?.TerminalAuthId))
            {
                // Outside PRO mode, a terminal-authenticated session also needs a terminal auth
                // id. In PRO mode the account id alone is enough.
                return false;
            }
            return true;
        }
        private void _LogRotate(DateTime now)
        {
            // The cut-off is midnight 90 days before today, and a file goes only when its
            // last-write date is strictly earlier. With today as day D, a file last written on
            // D-91 is deleted and one written on D-90 is kept.
            var baseDate = now.Date.AddDays(-90);
            // The default log directory is always scanned. In OEM mode the company-specific log
            // directory is scanned as well.
            List<string> logFileDirectoryPathList = new List<string>
            {
                LogSingleton.Instance.GetLogFileDirectory(string.Empty, true)
            };
            if (CoreConstFactory.Const.APP_MODE == AppMode.OEM)
            {
                logFileDirectoryPathList.Add(LogSingleton.Instance.GetLogFileDirectory(OEMCompanySingleton.Instance.LoadCompanyCode(), true));
            }
            foreach (var logFileDirectory in logFileDirectoryPathList)
            {
                // A failure for a whole directory, such as it not existing, is logged at debug
                // level and the next directory is still processed.
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(logFileDirectory);
                    // ToList finishes the directory listing before any file is deleted, so
                    // deleting does not change the listing while it is being read.
                    var logFileNames = directoryInfo.EnumerateFiles("*.log").ToList();
                    foreach (var logFileName in logFileNames)
                    {
                        if (logFileName.LastWriteTime.Date < baseDate.Date)
                        {
                            // Each deletion is guarded on its own, so a locked file is skipped and
                            // the rest of the directory is still cleaned.
                            try
                            {
                                File.Delete(logFileName.FullName);
                            }
                            catch (Exception ex)
                            {
                                LogSingleton.Instance.Debug(ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex);
                }
            }
        }
        /// <summary>
        /// Applies the same 90-day rule as _LogRotate to *.csv files in the per-account error-list
        /// and diff-compare-delete folders. The folder paths are built from
        /// _injectionModel.AccountId.
        /// </summary>
        private void _DeleteCsv(DateTime now, string accountId)
        {
            var baseDate = now.Date.AddDays(-90);
            List<string> logFileDirectoryPathList = new List<string> {
        Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,CoreConstFactory.Const.ERROR_LIST_CSV_FOLDERNAME_SUFFIX,_injectionModel.AccountId),
        Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,CoreConstFactory.Const.DIFF_COMPARE_DELETE_LIST_CSV_FOLDERNAME_SUFFIX,_injectionModel.AccountId)
      };
            // In OEM mode the same two per-account folders are also checked under the company-code
            // subfolder.
            if (CoreConstFactory.Const.APP_MODE == AppMode.OEM)
            {
                logFileDirectoryPathList.Add(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.ERROR_LIST_CSV_FOLDERNAME_SUFFIX, _injectionModel.AccountId));
                logFileDirectoryPathList.Add(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.DIFF_COMPARE_DELETE_LIST_CSV_FOLDERNAME_SUFFIX, _injectionModel.AccountId));
            }
            foreach (var logFileDirectory in logFileDirectoryPathList)
            {
                // A missing folder is ignored without logging. Any other failure is logged as an
                // error, whereas _LogRotate logs at debug level.
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(logFileDirectory);
                    var logFileNames = directoryInfo.EnumerateFiles("*.csv").ToList();
                    foreach (var logFileName in logFileNames)
                    {
                        if (logFileName.LastWriteTime.Date < baseDate.Date)
                        {
                            try
                            {
                                logFileName.Delete();
                            }
                            catch (Exception ex)
                            {
                                LogSingleton.Instance.Error(ex);
                            }
                        }
                    }
                }
                catch (DirectoryNotFoundException) { }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            }
        }


        #region 起動時の終了時のハンドラ

        /// <summary>
        /// Keeps the service start and stop times in the active-time model and, on a start, looks
        /// for scheduled runs that were missed. The model is saved at the end on every path, even
        /// when nothing in it changed.
        /// </summary>
        private async Task _OnStateChanged(ServiceControllerStatus status)
        {
            var account = SettingFileRepositoryFactory.CreateActiveTimeModelRepository();
            var model = account.Load();
            if (status == ServiceControllerStatus.Stopped)
            {
                // Only the stop time is written here, and StartingAt is left as it is, so the next
                // start can see that a stop happened after it.
                model.EndedAt = DateTime.Now;
                LogSingleton.Instance.Info($"サービス停止,model.EndedAt:{model.EndedAt.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff}");
            }
            else if (status == ServiceControllerStatus.Running)
            {
                // A start counts as a rerun only if a stop was recorded after the last recorded
                // start. For example, StartingAt at 9:00 and EndedAt at 18:00 gives true. If no
                // stop was written since the last start, EndedAt is the older value and no
                // catch-up runs.
                bool isRerun = model.EndedAt > model.StartingAt;
                DateTime startTime = DateTime.Now;
                LogSingleton.Instance.Info($"サービス開始,startTime:{startTime.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff},model.EndedAt:{model.EndedAt.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff}");
                if (isRerun)
                {
                    BackupSettingModel backupSetting = await _LoadBackupSetting();
                    // Without a backup setting there is no schedule to check, so nothing is filled
                    // in.
                    if (backupSetting != null)
                    {
                        // Missed dates are searched for in the window from the recorded stop to
                        // this start, with both ends in local time.
                        var dates = _EnumerateNotExecutedDates(model.EndedAt.ToLocalTime(), startTime.ToLocalTime(), backupSetting);
                        _hasNotExecutedDuringSleep = dates.Any();
                        // When no dates are found, StartingAt is not updated. The next start
                        // therefore searches again from the same EndedAt.
                        if (_hasNotExecutedDuringSleep)
                        {
                            try
                            {
                                LogSingleton.Instance.Debug("未実行履歴作成開始");
                                await _CreateNotExecutedHistoriesAsync(dates, backupSetting);
                                model.StartingAt = startTime;// 未実行履歴作成が正常に終了した場合のみこの起動時間を記録する
                                // EndedAt is set to the same time as StartingAt, so the next start
                                // is treated as a rerun only when a stop is recorded in between.
                                model.EndedAt = startTime;
                            }
                            catch (Exception ex)
                            {
                                // If creating the histories fails, StartingAt stays older than
                                // EndedAt. The next start is then again a rerun and retries the
                                // same window.
                                LogSingleton.Instance.Error(ex);
                            }
                        }
                    }
                }
            }
            account.SaveDefault(model);
        }
        /// <summary>
        /// OSのログオフ、シャットダウン時
        /// </summary>
        private async void _OnSessionEnding(object sender, SessionEndingEventArgs e)
        {
            // isForcedOutputLog is set whenever _IsLogin reports that no one is logged in.
            LogSingleton.Instance.Info("開始", isForcedOutputLog: !_IsLogin());
            // A logoff or shutdown is recorded the same way as a service stop, so the following
            // start can detect the gap.
            await _OnStateChanged(ServiceControllerStatus.Stopped);
        }
        /// <summary>
        /// For each missed date, writes a NotExecute history group with one stamped entry per
        /// backup source, sends mail according to the notify setting, and finally stores whether
        /// the sends succeeded. An exception it lets escape makes _OnStateChanged skip recording
        /// the start time.
        /// </summary>
        private async Task _CreateNotExecutedHistoriesAsync(IEnumerable<DateTime> dates, BackupSettingModel backupSetting)
        {
            var autoBackHisRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            var notifyRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            var notifySetting = new CipheredNotifySettingModel();
            var connectRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new CipheredConnectSettingModel();
            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            bool mailSendOccured = false;
            try
            {
                // If the notify file is missing or cannot be deserialized, a default file is
                // written and notifySetting stays the freshly built model for this run. Any other
                // load error is rethrown.
                notifySetting.Copy(notifyRepository.LoadDefault(_injectionModel.AccountId));
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                notifyRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                notifyRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
            try
            {
                // Connect settings are loaded with an empty key and use the same recovery: write a
                // default on a missing or undeserializable file, rethrow anything else.
                connectSetting.Copy(connectRepository.LoadDefault(string.Empty));
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                connectRepository.SaveDefault(new CipheredConnectSettingModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                connectRepository.SaveDefault(new CipheredConnectSettingModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
            foreach (var notExecutedDate in dates)
            {
                // Creates one group history per missed date, with NotExecute for every backup
                // source. The returned groupId links the individual entries below to this group.
                var groupId = autoBackHisRepository.AddAutoBackupHistory(backupSetting.BackupSourceList, _injectionModel.AccountId, AutoBackupExecMode.Timer, BackupHistoryStatus.NotExecute);
                foreach (var (backupSource, index) in backupSetting.BackupSourceList.Select((backupSource, index) => (backupSource, index)))
                {
                    LogSingleton.Instance.Debug($"未実行履歴の作成,バックアップ元:{backupSource.BackupSourceFolderFullPath},自動バックアップID:{backupSource.ClientAutoBackupId}", isForcedOutputLog: !_IsLogin());
                    var history = autoBackHisRepository.LoadAutoBackupIndividualHistory(_injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                    // Each source is offset by its position so timestamps in a group stay distinct
                    // and ordered. For a missed date T, the first source is stamped T, the second
                    // T+1 ms and the third T+2 ms.
                    history.BeginTime = history.EndTime = notExecutedDate.AddMilliseconds(index);
                    try
                    {
                        // A failed save is rethrown, which ends the whole method before any mail
                        // is sent.
                        autoBackHisRepository.SaveAutobackupIndividualHistory(history, _injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                // In EachBackup mode, one mail is sent per source whose individual history is
                // still NotExecute. The history is reloaded so the check uses the status just
                // saved.
                if (notifySetting.IsEnableMailNotify && notifySetting.MailNotifyType == MailNotifyType.EachBackup)
                {
                    bool mailSendErroOccured = false;
                    foreach (var (backupSource, index) in backupSetting.BackupSourceList.Select((backupSource, index) => (backupSource, index)))
                    {
                        MailNotifyController mailNotifyController = new MailNotifyController();
                        var individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(_injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                        if (individualHistory.Status == BackupHistoryStatus.NotExecute)
                        {
                            mailSendOccured = true;
                            try
                            {
                                // The send runs on a pool thread through Task.Run. Success is
                                // logged only when the controller returns true.
                                if (await Task.Run(() => mailNotifyController.SendEachBackupMail(notifySetting, connectSetting, _injectionModel.AccountId, individualHistory)))
                                {
                                    LogSingleton.Instance.Info(MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了.Message());
                                }
                            }
                            catch (HttpRequestException ex)
                            {
                                LogSingleton.Instance.Debug(ex);
                                // An HttpRequestException that wraps a SocketException is reported
                                // as the connection dropping before the send finished. Every other
                                // failure gets the generic send-failure message.
                                if (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                                {
                                    LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断.Message());
                                    mailSendErroOccured = true;
                                }
                                else
                                {
                                    LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                    mailSendErroOccured = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogSingleton.Instance.Debug(ex);
                                LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                mailSendErroOccured = true;
                            }
                        }
                    }
                    // In this mode _mailErrCount rises at most once per missed date, however many
                    // individual sends failed.
                    if (mailSendErroOccured)
                    {
                        _mailErrCount++;
                    }
                }
                else if (notifySetting.IsEnableMailNotify && notifySetting.MailNotifyType == MailNotifyType.AllBackupFinished)
                {
                    // In AllBackupFinished mode, a single mail covers the whole group, and each
                    // failed send raises _mailErrCount by one.
                    MailNotifyController mailNotifyController = new MailNotifyController();
                    var groupHistory = autoBackupHistoryRepository.LoadAutoBackupHistory(_injectionModel.AccountId, groupId);
                    if (groupHistory.Status == BackupHistoryStatus.NotExecute)
                    {
                        mailSendOccured = true;
                        try
                        {
                            if (await Task.Run(() => mailNotifyController.SendBulkBackupMail(notifySetting, connectSetting, _injectionModel.AccountId, groupHistory)))
                            {
                                LogSingleton.Instance.Info(MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了.Message());
                            }
                        }
                        catch (HttpRequestException ex)
                        {
                            LogSingleton.Instance.Debug(ex);
                            if (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                            {
                                LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断.Message());
                                _mailErrCount++;
                            }
                            else
                            {
                                LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                _mailErrCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Debug(ex);
                            LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                            _mailErrCount++;
                        }
                    }
                }
            }
            // The notify setting is reloaded from disk before the send status is written, so only
            // IsEnableSend changes on top of what is stored now. Any error other than the two
            // handled load errors reaches the empty outer catch, and then no status is saved.
            try
            {
                try
                {
                   notifySetting.Copy(notifyRepository.LoadDefault(_injectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                   LogSingleton.Instance.Error(ex);
                   notifyRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                }
                catch (MessagePackSerializationException ex)
                {
                   LogSingleton.Instance.Error(ex);
                   notifyRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                }
                //mailサーバへの送信で一度でも障害が発生した場合
                if (_mailErrCount > 0)
                {
                   // _mailErrCount is a field and is not reset in this method. A failure counted
                   // before this call therefore also results in Failed.
                   notifySetting.IsEnableSend = SendStatus.Failed;
                }
                else
                {
                   // With no failures counted, Success is written only if at least one mail was
                   // attempted. Otherwise IsEnableSend keeps its stored value.
                   if (mailSendOccured)
                   {
                      notifySetting.IsEnableSend = SendStatus.Success;
                  }
                }
                notifyRepository.SaveDefault(notifySetting, _injectionModel.AccountId);
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}
