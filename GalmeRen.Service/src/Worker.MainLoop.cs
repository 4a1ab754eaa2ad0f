/*
 * Runs the Windows-service side of the worker: a background loop that waits for login and reloads
 * the settings files on every pass. The same loop does once-a-day log rotation and CSV cleanup and
 * starts the automatic backup at its configured minute. A timer callback runs the automatic
 * update. Each settings file is loaded into a fresh or shared model; when the file is missing or
 * cannot be deserialized, the error is logged and a default file is written. Backup and update
 * both claim an exclusive state in ExecutingServiceFunction before they run and release it
 * afterwards, so they cannot overlap with each other or with a restore or delete.
 */
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Notify;
using GalmeRen.Core.Controllers.Update;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Controllers;

namespace GalmeRen.Service;



public partial class Worker : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        //コンソールアプリのProgram.Mainに該当

        while (!stoppingToken.IsCancellationRequested)
        {
            // Any exception thrown in this block ends only the current pass: the catch at the
            // bottom logs it, and the loop still waits and tries again.
            try
            {
                //ログイン状態になるまで待つ
                if (!_IsLogin())
                {
                    // If login fails, the pass stops here and nothing below runs. A cancellation
                    // during this wait is caught and logged by the outer catch, and the delay at
                    // the end of the pass then throws at once on the cancelled token, which ends
                    // the method.
                    if (!await _ExecLoginAsync(null, null)) //サービス実行時はイベントハンドラに設定を渡せないので
                    {
                        LogSingleton.Instance.Debug($"Worker running at: {DateTimeOffset.Now}", isForcedOutputLog: !_IsLogin());
                        await Task.Delay(DELAY_INTERVAL, stoppingToken);
                        continue;
                    }
                }


                var loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                try
                {
                    // _loginSetting is a shared field; when loading fails it keeps whatever the
                    // previous pass left in it, and only the file on disk is reset to defaults.
                    _loginSetting.Copy(loginSettingRepository.LoadDefault());
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
                }
                catch (Exception e)
                {
                    // Anything other than a missing or corrupt file is rethrown to the outer
                    // catch, which logs it and skips the rest of this pass.
                    throw; //とりあえずキャッチして投げ直す
                }


                // 接続設定
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                // A new model is built on every pass, so a failed load leaves the defaults in
                // memory for this pass rather than the last good values.
                var connectSetting = new CipheredConnectSettingModel();
                try
                {
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
                }
                catch (Exception e)
                {
                    throw; //とりあえずキャッチして投げ直す
                }


                // ログインしたアカウントの情報をセットする
                if (_IsLogin())
                {
                    // The account's connect entry is kept in a field so the timer callback and the
                    // settings loads below can use its account id; if this check fails, the value
                    // from an earlier pass stays.
                    _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId);
                    _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
                }


                //サービスモードのバックアップ設定取得
                var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                var backupSetting = new BackupSettingModel();
                try
                {
                    // Backup and tool settings are stored per account, keyed by the logged-in
                    // account id from the connect entry found above.
                    backupSetting.Copy(backupSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
                }
                catch (Exception e)
                {
                    throw; //とりあえずキャッチして投げ直す
                }

                //サービスモードのツール設定
                var toolSetting = new ToolSettingModel();
                var toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
                try
                {
                    // The tool settings are not read here directly; they are only passed on to the
                    // automatic backup.
                    toolSetting.Copy(toolSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    toolSettingRepository.SaveDefault(new ToolSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId); //ファイルがなければ作る
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    toolSettingRepository.SaveDefault(new ToolSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId); //ファイルがなければ作る
                }
                catch (Exception e)
                {
                    throw; //とりあえずキャッチして投げ直す
                }


                var now = DateTime.Now;

                // Runs on the first pass after start-up and then on the first pass of each new
                // calendar day, because only the date part is compared. For example, a previous
                // run at 23:59 on the 1st and a pass at 00:01 on the 2nd trigger it again.
                if (_prevDeleteHistoryDate == null || _prevDeleteHistoryDate.Value.Date < now.Date)
                {
                    _LogRotate(now);
                    _DeleteCsv(now, _injectionModel.AccountId);
                    // Storing the full timestamp is enough, since only its date is read back by
                    // the check above.
                    _prevDeleteHistoryDate = now;
                }

                var backupTiming = backupSetting.BackupTimingTime;
                // Only the time of day comes from the setting; the date is today's. A timing of
                // 02:30:15 becomes 02:30:15 today.
                var todayBackupTiming = new DateTime(now.Year, now.Month, now.Day, backupTiming.Hours, backupTiming.Minutes, backupTiming.Seconds);
                if (backupSetting.IsEnableAutoBackup)
                {
                    // Only hour and minute are compared, so the seconds of the setting are ignored
                    // and every pass inside that minute matches. With 02:30:15, passes at 02:30:00
                    // and 02:30:59 both qualify.
                    if (now.Hour == todayBackupTiming.Hour && now.Minute == todayBackupTiming.Minute)
                    {
                        // The week list is indexed by DayOfWeek, where Sunday is 0 and Saturday is
                        // 6, so a Monday reads entry 1.
                        if (backupSetting.AutoBackupTiming == AutoBackupTiming.Daily ||
                            (backupSetting.AutoBackupTiming == AutoBackupTiming.SpecifyTheDayOfWeek &&
                             backupSetting.IsEnableBackupTimingOnWeekList[(int)now.DayOfWeek]))
                        {
                            //自動バックアップ中
                            if (_autoBackupController.IsRunngingAutoBackup)
                            {
                                // A backup still running from an earlier trigger ends this pass
                                // through the outer catch instead of starting a second one.
                                throw new GalmeRenAppException($"自動バックアップがすでに実行中: {_autoBackupController.CurrentClientAutoBackupId}");
                            }

                            // 最新の通知設定を取得する
                            var notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
                            var notifySetting = new CipheredNotifySettingModel();
                            var controller = new MailNotifyController();
                            try
                            {
                                // Notification settings are keyed by _injectionModel.AccountId,
                                // unlike the backup and tool settings, which use the account id
                                // from the connect entry.
                                notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));
                            }
                            catch (FileNotExistException e)
                            {
                                LogSingleton.Instance.Error(e);
                                notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                            }
                            catch (MessagePack.MessagePackSerializationException e)
                            {
                                LogSingleton.Instance.Error(e);
                                notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                            }
                            catch (Exception e)
                            {
                                throw; //とりあえずキャッチして投げ直す
                            }

                            //最後に実行(トレイアプリの自動バックアップ実行処理 が終了したあとにサービスの処理が割り込まないように)
                            var stateToExec = ExecutingServiceState.NowRunngingBackup; //自動バックアップ実行
                            // A null result means the backup state was claimed; a non-null value
                            // is the conflicting state that is already running, and the switch
                            // below reacts to it.
                            var result = ExecutingServiceFunction.Instance.TryChangeState(stateToExec);
                            // -------- ここから Service 向け，エラー情報を User に通知する --------
                            var msg = new NotifyResult();
                            var _dt = DateTime.Now;
                            // The date shown to the user is month and day only; for example, the
                            // 27th of July formats as 07月27日.
                            string dt = _dt.ToString("MM月dd日");

                            string err_msg = $"{dt}の自動バックアップが行えませんでした。\n詳細についてバックアップ履歴画面をご確認ください。";
                            // Restore and delete get their own message ID, prepended to the
                            // generic failure text. For any other conflicting state, msg stays
                            // empty and err_msg keeps only the generic text.
                            switch (result)
                            {
                                case ExecutingServiceState.NowRestoringItems: //復元実行中
                                    msg = new()
                                    {
                                        EnumMessageId = (long)MessagesForUsers.E_SVC_100012__自動バックアップスキップ__復元中, //実行中
                                        DateTime = dt,
                                    };
                                    err_msg = MessagesForUsers.E_SVC_100012__自動バックアップスキップ__復元中.Message() + err_msg;
                                    break;
                                case ExecutingServiceState.NowDeletingItems: //削除実行中
                                    msg = new()
                                    {
                                        EnumMessageId = (long)MessagesForUsers.E_SVC_100013__自動バックアップスキップ__削除中, //実行中
                                        DateTime = dt,
                                    };
                                    err_msg = MessagesForUsers.E_SVC_100013__自動バックアップスキップ__削除中.Message() + err_msg;
                                    break;
                            }

                            // Any non-null result ends this pass with an exception, so the backup
                            // is never started; only the restore and delete cases also log,
                            // record a notice, write the not-executed histories and send mail.
                            if (result != null)
                            {
                                //通常バックアップ or 世代バックアップ実行中(メッセージはエラー) or メール送信中
                                if (result == ExecutingServiceState.NowRestoringItems || //復元実行中
                                    result == ExecutingServiceState.NowDeletingItems) //削除実行中
                                {
                                    // The notice added here carries the message ID and date, so
                                    // the user can later see why the backup for that day was
                                    // skipped.
                                    LogSingleton.Instance.Error(err_msg);
                                    AddNotifyResultMessage(msg);

                                    var LoadBackupSetting = await _LoadBackupSetting();

                                    // 2023/07/27 実施できなかったバックアップ履歴の生成
                                    _CreateNotExecutedExclusiveHistories(backupSetting, _dt);

                                    // Mail is sent only when notification is switched on; a send
                                    // failure is logged and does not stop the exception thrown
                                    // below.
                                    if (notifySetting.IsEnableMailNotify == true)
                                    {
                                        try
                                        {
                                            if (await controller.SendServiceMail(notifySetting, connectSetting))
                                            {
                                                LogSingleton.Instance.Info(MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了.Message());
                                            }
                                        }
                                        // メールサーバーに繋がらない等の通信エラー
                                        catch (HttpRequestException e)
                                        {
                                            LogSingleton.Instance.Debug(e);
                                            // A socket error inside the HTTP error is reported as
                                            // a connection dropped before the send completed; any
                                            // other HTTP error gets the generic send-failure
                                            // message.
                                            if (e.InnerException != null && e.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                                            {
                                                LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断.Message());
                                            }
                                            else
                                            {
                                                LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            LogSingleton.Instance.Debug(e);
                                            LogSingleton.Instance.Error(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知.Message());
                                        }
                                    }
                                }

                                // The state was never claimed on this path, so nothing is
                                // released; the exception is logged by the outer catch.
                                throw new GalmeRenAppException(ExecutingServiceFunction.ToLogMessage(result.Value));
                            }

                            try
                            {
                                // The source is stored in a field so that code outside this loop
                                // can reach the token of the running backup.
                                _cancellationTokenSource = new CancellationTokenSource();
                                // The backup uses the shared notify list, error list and
                                // data-correction semaphore, so its results are visible to the
                                // rest of the worker.
                                await _autoBackupController.ExecAutoBackupAsync(_injectionModel, connectSetting, backupSetting, toolSetting, notifySetting, _notifyList, _backupErrorList, _dataCorrectionSemaphore, _cancellationTokenSource.Token);
                            }
                            finally
                            {
                                //念のためメール送信エラーのときだけは常にロードし直した設定ファイルに保存する
                                try
                                {
                                    try
                                    {
                                        // The notification file is read again after the backup, so
                                        // changes made to it while the backup ran are kept and
                                        // only the send status is updated.
                                        notifySetting.Copy(notifySettingRepository.LoadDefault(_injectionModel.AccountId));
                                    }
                                    catch (FileNotExistException e)
                                    {
                                        LogSingleton.Instance.Error(e);
                                        notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                                    }
                                    catch (MessagePack.MessagePackSerializationException e)
                                    {
                                        LogSingleton.Instance.Error(e);
                                        notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), _injectionModel.AccountId);
                                    }

                                    // Any status other than Failed or Success leaves IsEnableSend
                                    // as it was loaded; the counter goes up once per failed backup
                                    // mail.
                                    if (_autoBackupController.MailSendError == SendStatus.Failed) //送信エラーの場合
                                    {
                                        notifySetting.IsEnableSend = SendStatus.Failed;
                                        _mailErrCount++;
                                    }
                                    else if (_autoBackupController.MailSendError == SendStatus.Success) //送信成功の場合
                                    {
                                        notifySetting.IsEnableSend = SendStatus.Success; //再送信する必要なし
                                    }
                                    // Any error while reloading or saving is swallowed by the
                                    // empty catch below, so the exclusive state is always released
                                    // afterwards.
                                    notifySettingRepository.SaveDefault(notifySetting, _injectionModel.AccountId);
                                }
                                catch (Exception)
                                {
                                }

                                //自動バックアップ終了
                                ExecutingServiceFunction.Instance.RemoveExecutingState(stateToExec);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and the loop carries on; no exception except cancellation from
                // the final delay ends the worker.
                LogSingleton.Instance.Error(e);
            }

            // The running message is forced into the log while the worker is not logged in, so the
            // wait for login stays visible.
            LogSingleton.Instance.Debug($"Worker running at: {DateTimeOffset.Now}", isForcedOutputLog: !_IsLogin());
            await Task.Delay(DELAY_INTERVAL, stoppingToken);
        }
    }

    /// <summary>
    /// As an async void timer callback, an exception that escapes this method is not observed by
    /// the caller; an unexpected failure when loading backup settings is logged and ends the call.
    /// </summary>
    private async void _ExecAutoUpdate(object stateInfo)
    {
        // When the worker is not logged in, the callback does nothing and waits for the next timer
        // tick.
        if (_IsLogin())
        {
            //自動更新設定ファイルの読み込み
            var toolSetting = new ToolSettingModel();
            var toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
            try
            {
                toolSetting.Copy(toolSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId));
            }
            catch (FileNotExistException e)
            {
                LogSingleton.Instance.Error(e);
                // A default file is written only when the account id is null or blank; for a real
                // account the missing or corrupt file is left as is, and the defaults are used in
                // memory.
                if (string.IsNullOrWhiteSpace(_accountConnectSetting.UncipheredLoggedInAccountId)) //ログインしていなければ作る
                {
                    toolSettingRepository.SaveDefault(new ToolSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId); //ファイルがなければ作る
                }
            }
            catch (MessagePack.MessagePackSerializationException e)
            {
                LogSingleton.Instance.Error(e);
                if (string.IsNullOrWhiteSpace(_accountConnectSetting.UncipheredLoggedInAccountId)) //ログインしていなければ作る
                {
                    toolSettingRepository.SaveDefault(new ToolSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId); //ファイルがなければ作る
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                return;
            }

            //サービスモードのバックアップ設定取得(自動バックアップの時刻と被っていないかの確認のため)
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSetting = new BackupSettingModel();
            try
            {
                // The loaded object replaces the model outright; on a missing or corrupt file, the
                // default model built above is used for the timing check.
                backupSetting = backupSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (FileNotExistException e)
            {
                LogSingleton.Instance.Error(e);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (MessagePack.MessagePackSerializationException e)
            {
                LogSingleton.Instance.Error(e);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                return;
            }

            // All checks below end the callback without updating and leave the exclusive state
            // untouched; they skip only this tick.
            if (toolSetting.IsEnableAutoUpdate)
            {
                try
                {
                    //自動バックアップが実行された時間と重なっている場合
                    var ps = System.Diagnostics.Process.GetProcesses();
                    // 業務用端末はGUIアプリの種類が異なります、19.2.4 #878
                    // GalmeRen.CoreからBackupStorageService.Coreを呼ぶことはできないため
                    // プロセス名をハードコードしています
                    var GUIName = CoreConstFactory.Const.APP_MODE == AppMode.OEM
                        ? "BackupStorageServiceLargeVolumesBkTool"
                        : System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.Split(".")[0]; // アップデートで終了させるGUIと同じプロセス名

                    // In OEM mode a fixed process name is used; otherwise it is the first
                    // dot-separated part of this assembly's name, so for an assembly named
                    // X.Service it is X.
                    foreach (var p in ps)
                    {
                        try
                        {
                            //サービス停止中にはProcessNameが取得できる点に注意
                            if (p.ProcessName == GUIName) //他のGUIアプリが動作中
                            {
                                // A matching GUI process means a user session is active, so the
                                // update is skipped for this tick.
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            // If any process name cannot be read, the whole update is skipped
                            // rather than risk updating while a GUI is running.
                            LogSingleton.Instance.Error(e);
                            return;
                        }
                    }

                    //既に自動バックアップの直前ならスキップする
                    if (_autoBackupController.IsRunngingAutoBackup)
                    {
                        return;
                    }

                    var now = DateTime.Now;

                    //既に自動バックアップの直前ならスキップする
                    var backupTiming = backupSetting.BackupTimingTime;
                    var todayBackupTiming = new DateTime(now.Year, now.Month, now.Day, backupTiming.Hours, backupTiming.Minutes, backupTiming.Seconds);
                    // Skips the five minutes just before today's backup time, whether or not
                    // automatic backup is enabled. With a timing of 03:00, 02:56 is skipped; 02:54
                    // and 03:00:30 are not.
                    if (now < todayBackupTiming && now.AddMinutes(5d) >= todayBackupTiming) //5分前
                    {
                        return;
                    }

                    var stateToExec = ExecutingServiceState.NowUpdating; //自動アップデート
                    // The update claims its own exclusive state, so it cannot start while a
                    // backup, restore or delete holds another one.
                    var result = ExecutingServiceFunction.Instance.TryChangeState(stateToExec);
                    if (result != null)
                    {
                        // The conflict is logged by the catch below; the state was not claimed, so
                        // the finally below is never reached.
                        throw new GalmeRenAppException(ExecutingServiceFunction.ToLogMessage(result.Value));
                    }

                    try
                    {
                        var controller = new AutoUpdaterController();
                        // The running version is passed so that ExecUpdate can compare it; when
                        // the two callbacks run is decided by ExecUpdate.
                        await controller.ExecUpdate(_injectionModel, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version,
                            () =>
                            {
                                // Processes are matched by the assembly-name prefix even in OEM
                                // mode, so this can be a different name from the one checked
                                // above.
                                var temp = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.Split(".")[0];
                                var processes = System.Diagnostics.Process.GetProcessesByName(
                                    temp);
                                foreach (var ps in processes)
                                {
                                    // Every process with that name is killed, including ones
                                    // started by other users in other sessions.
                                    ps.Kill();
                                }
                            },
                            () =>
                            {
                                // Stops the host through its lifetime service, which cancels the
                                // token of the main loop.
                                _hostApplicationLifetime.StopApplication();
                            });
                    }
                    finally
                    {
                        // Releasing the state in finally keeps a failed update from blocking later
                        // backups or updates.
                        ExecutingServiceFunction.Instance.RemoveExecutingState(stateToExec);
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged here because this async void callback has no caller to
                    // pass them to.
                    LogSingleton.Instance.Error(e);
                }
            }
        }
    }
}
