/*
 * Sends backup-result e-mails over SMTP. The bulk and per-folder methods download a mail template
 * over HTTP from a path chosen by the app mode, fill its {rval ...} placeholders from backup
 * history, and zip error CSV files in a temp folder; the test mail sends a downloaded template as
 * is, and the service mail sends fixed text. Each path ends in SendMail, which connects with
 * MailKit, builds a MimeKit multipart message and sends it, logging and rethrowing any failure.
 * The bulk and per-folder sends repeat the whole attempt on certain network errors and delete the
 * temp zip whether sending succeeds or fails. In OEM mode the constructor must load the company
 * service name first, because subjects and the sender display name are rebuilt from it on every
 * access.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.UnApi;
using GalmeRen.API.Repositories.UnApi;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using MessagePack;

namespace GalmeRen.Core.Controllers.Notify
{
    public class MailNotifyController
    {
        /// <summary>
        /// Total attempts, counting the first, for the bulk and per-folder sends: attempts 1 and 2
        /// wait 5 seconds and retry on a qualifying network error, and attempt 3 rethrows it.
        /// </summary>
        private const int MAX_TRY_COUNT = 3;

        /// <summary>
        /// Template paths are recomputed from _APP_MODE on each access, e.g. PRO mode gives
        /// "/etc/LV_PRO_tool/testMail.tpl", and are set as the HTTP client's UrlPath before the
        /// template is fetched.
        /// </summary>
        internal string _TEST_MAIL_TEMPLATE_FILE_URN => "/etc/" + _APP_MODE + "/testMail.tpl";

        internal string _EACH_FOLDER_MAIL_TEMPLATE_FILE_URN => "/etc/" + _APP_MODE + "/eachFolderMail.tpl";

        internal string _BULK_MAIL_TEMPLATE_FILE_URN => "/etc/" + _APP_MODE + "/bulkMail.tpl";

        /// <summary>
        /// Folder segment of the template paths; any mode other than the four listed throws
        /// GalmeRenAppException on access, so every path built from it fails the same way.
        /// </summary>
        internal string _APP_MODE => _CONSTANT.APP_MODE switch
        {
            AppMode.PRO => "LV_PRO_tool",
            AppMode.PC => "LV_PC_tool",
            AppMode.VPN => "LV_VPN_PRO_tool",
            AppMode.OEM => "/oem/lv_protool",
            _ => throw new GalmeRenAppException("Invalid AppMode"),
        };

        /// <summary>
        /// Prefix of every subject: in OEM mode it joins _oemServiceName, read in the constructor,
        /// to a fixed suffix with a full-width space, otherwise it is one fixed name; unknown modes
        /// throw.
        /// </summary>
        internal string _SERVICE_NAME => _CONSTANT.APP_MODE switch
        {
            AppMode.OEM => $"{_oemServiceName}　{"大容量バックアップ専用ツール"}",
            AppMode.PRO or AppMode.PC or AppMode.VPN => "フレッツ・あずけ〜る　大容量バックアップ専用ツール",
            _ => throw new GalmeRenAppException("Invalid AppMode"),
        };

        /// <summary>
        /// Display name that SendMail puts in the From header, built like _SERVICE_NAME with a
        /// notification suffix.
        /// </summary>
        internal string _ADDRESS_NAME => _CONSTANT.APP_MODE switch
        {
            AppMode.OEM => $"{_oemServiceName}　{"大容量バックアップ専用ツール メール通知"}",
            AppMode.PRO or AppMode.PC or AppMode.VPN => "フレッツ・あずけ〜る　大容量バックアップ専用ツール メール通知",
            _ => throw new GalmeRenAppException("Invalid AppMode"),
        };

        internal string _NOTIFY_MAIL_TEMPLATE_FROM_NAME => _SERVICE_NAME + " メール通知";

        /// <summary>
        /// {backup_dir_name} stays literal here and is replaced with the folder's FullPath in
        /// SendEachBackupMail.
        /// </summary>
        internal string _NOTIFY_MAIL_TEMPLATE_EACH_BACKUP_SUBJECT => "【" + _SERVICE_NAME + "】自動バックアップ結果のお知らせ（{backup_dir_name}）";

        internal string _NOTIFY_MAIL_TEMPLATE_ALL_BACKUP_SUBJECT => "【" + _SERVICE_NAME + "】自動バックアップ結果のお知らせ";

        internal string _NOTIFY_TEST_MAIL_TEMPLATE_SUBJECT => "【" + _SERVICE_NAME + "】自動バックアップテストメール";

        internal string _NOTIFY_MAIL_TEMPLATE_SERVICE_BACKUP_SUBJECT => "【" + _SERVICE_NAME + "】自動バックアップ未実行のお知らせ";

        /// <summary>
        /// Read once when the instance is created; its APP_MODE drives all the mode-dependent
        /// properties above.
        /// </summary>
        internal ICoreConst _CONSTANT = CoreConstFactory.Const;

        /// <summary>
        /// Stays empty unless the constructor runs in OEM mode and loads a name from the company
        /// settings file.
        /// </summary>
        private string _oemServiceName = "";

        public MailNotifyController()
        {
            // Only OEM mode needs company settings; the other modes never read _oemServiceName.
            if (_CONSTANT.APP_MODE == AppMode.OEM)
            {
                // 設定ファイルを利用し、企業名のチェックを行わないRepositoryを利用
                CompanySettingModelRepository repository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                // Starts as a new model, so when a load failure is tolerated below the service
                // name comes from this unfilled model instead of a null reference.
                CompanySettingModel companySetting = new CompanySettingModel();
                try
                {
                    try
                    {
                        // 企業情報設定ファイルを読み込み
                        companySetting.Copy(repository.LoadDefault());
                    }
                    catch (FileNotExistException exception) //ファイルが存在しない場合
                    {
                        // 例外を握りつぶして利用を継続するが、ログに出力は行っておく
                        LogSingleton.Instance.Error(exception);

                        // 復元シナリオで、ファイル名が無い・合致しない場合は、設定ファイルを削除する前提   
                        // 今回はOEMなのでファイルを作成する。            
                        string companyCodeString = OEMCompanySingleton.Instance.LoadCompanyCode();
                        // The default settings file is recreated only when a company code is
                        // available; a null, empty or whitespace code leaves it absent.
                        if (!string.IsNullOrWhiteSpace(companyCodeString))
                        {
                            repository.SaveDefault(new CompanySettingModel());
                        }
                    }
                    catch (MessagePackSerializationException exception) //ファイルのバイナリ変換に失敗した場合
                    {
                        // 例外を握りつぶして利用を継続するが、ログに出力は行っておく
                        LogSingleton.Instance.Error(exception);

                        // 復元シナリオで、ファイル名が無い・合致しない場合は、設定ファイルを削除する前提   
                        // 今回はOEMなのでファイルを作成する。            
                        string companyCodeString = OEMCompanySingleton.Instance.LoadCompanyCode();
                        // Same recovery as the missing-file case: a deserialization failure is
                        // logged, and when a company code exists a fresh default model is saved.
                        if (!string.IsNullOrWhiteSpace(companyCodeString))
                        {
                            repository.SaveDefault(new CompanySettingModel());
                        }
                    }
                    catch (Exception) //([ABEND])それ以外の予期していない例外発生時
                    {
                        // 「アプリケーション例外発生(異常終了)  」は意図しないエラーのため、throw exception して処理を中断させる
                        throw;
                    }
                }
                catch (Exception exception)
                {
                    // Anything that escapes, including exceptions from LoadCompanyCode or
                    // SaveDefault in the recovery paths, is logged here and rethrown, so
                    // construction fails.
                    LogSingleton.Instance.Error(exception);
                    throw;
                }

                // Reached after a successful load or a tolerated failure; in the latter case the
                // name is whatever a newly constructed CompanySettingModel holds.
                _oemServiceName = companySetting.OemServiceName;
            }
        }

        /// <summary>
        /// Sends one summary mail for a whole auto-backup run. The template's first two lines
        /// become the header, the remaining lines are repeated once for each selected entry, and
        /// every entry's error CSV is added to one timestamped archive. Returns SendMail's result.
        /// </summary>
        public async Task<bool> SendBulkBackupMail(CipheredNotifySettingModel notifySetting, CipheredConnectSettingModel connectSetting, string accountId, AutoBackupHistoryModel autoBackupHistory)
        {
            int tryCount = 0;
            // Each pass is one full attempt, template download included; the loop ends only by
            // returning or by an exception leaving the catch below.
            while (true)
            {
                tryCount++;
                try
                {
                    // A new HTTP client for each attempt, chosen by the connect settings' protocol
                    // and disposed when the attempt ends.
                    using (CommonHttpClient client = new CommonHttpRepository().GetClient(connectSetting.InternetProtocol))
                    {
                        client.UrlPath = _BULK_MAIL_TEMPLATE_FILE_URN;
                        UnApiResponseModel mailTemplate = await client.GetAsync();
                        string templateBody = mailTemplate.Body;

                        StringBuilder bodyStringBuilder = new StringBuilder();
                        StringBuilder templateStringBuilder = new StringBuilder();
                        int i = 0;
                        foreach (string line in templateBody.Split('\n'))
                        {
                            if (++i <= 2)
                            {
                                if(autoBackupHistory.Status == BackupHistoryStatus.NotExecute && i == 2)
                                {
                                    continue;
                                }
                                bodyStringBuilder.AppendLine(line);
                            }
                            else
                                templateStringBuilder.AppendLine(line);
                        }

                        var bodyList = new System.Collections.Generic.List<string>();
                        foreach (var individualHistory in autoBackupHistory.Models)
                        {
                            // When the whole run was not executed, every entry gets a block;
                            // otherwise only entries whose ErrorStatus is not None do.
                            if (individualHistory.ErrorStatus != BackupHistoryErrorStatus.None || (autoBackupHistory.Status == BackupHistoryStatus.NotExecute && individualHistory.ErrorStatus == BackupHistoryErrorStatus.None))
                            {
                                bodyList.Add(_GenerateEachBackupMailBody(templateStringBuilder.ToString(), individualHistory));
                            }
                        }

                        // Blocks follow the header in the order of autoBackupHistory.Models.
                        foreach (var bodyInList in bodyList)
                        {
                            bodyStringBuilder.AppendLine(bodyInList);
                        }

                        // The archive goes under <temp>/<APPLICATION_NAME>/<accountId>, which is
                        // created if missing.
                        string tempBasePath = Path.Combine(Path.GetTempPath(), CoreConstFactory.Const.APPLICATION_NAME);
                        string tempDirPath  = Path.Combine(tempBasePath, accountId);
                        if (!Directory.Exists(tempDirPath))
                        {
                            Directory.CreateDirectory(tempDirPath);
                        }

                        // Named by local time to the second, in the form yyyyMMdd-HHmmss plus
                        // ".zip".
                        string ZIPFileName = (DateTime.Now.ToString("yyyyMMdd-HHmmss")) + ".zip";
                        string tempZipFilePath = Path.Combine(tempDirPath, ZIPFileName);
                        // The archive is created on every attempt, even if no entry has a CSV, and
                        // is closed by this using block before SendMail opens it as an attachment.
                        using (var archive = ZipFile.Open(tempZipFilePath, ZipArchiveMode.Create))
                        {
                            foreach (var individualHistory in autoBackupHistory.Models)
                            {
                                string csvPath = individualHistory.ErrorCSVPath;
                                if (!string.IsNullOrWhiteSpace(csvPath))
                                {
                                    // Each CSV is first copied next to the archive, replacing an
                                    // earlier copy with the same name, and that copy is added as
                                    // an entry under its file name.
                                    string tempCSVFilePath = Path.Combine(tempDirPath, Path.GetFileName(individualHistory.ErrorCSVPath));
                                    if (File.Exists(tempCSVFilePath))
                                    {
                                        File.Delete(tempCSVFilePath);
                                    }
                                    File.Copy(csvPath, tempCSVFilePath);

                                    var readmeEntry = archive.CreateEntryFromFile(tempCSVFilePath, Path.GetFileName(tempCSVFilePath));
                                }
                            }
                        }
                        bool result = false;
                        try
                        {
                            // The archive is attached only if at least one entry has a non-empty
                            // CSV path; otherwise an empty path makes SendMail send without an
                            // attachment.
                            var isIncludedCsv = autoBackupHistory.Models.Any(x => !String.IsNullOrEmpty(x.ErrorCSVPath));
                            result = await SendMail(notifySetting, _NOTIFY_MAIL_TEMPLATE_ALL_BACKUP_SUBJECT, bodyStringBuilder.ToString(), isIncludedCsv ? tempZipFilePath : string.Empty);
                        }
                        catch (Exception)
                        {
                            // On a send failure the archive is deleted before rethrowing, so an
                            // HttpRequestException can still reach the retry handler below.
                            if (!string.IsNullOrWhiteSpace(tempZipFilePath))
                            {
                                File.Delete(tempZipFilePath);
                            }
                            throw;
                        }

                        // 通信の正常・失敗に関わらず、処理後は一時ファイルを削除を行う（削除失敗時は一時フォルダに発生するため、処理やエラーにはしない）
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(tempZipFilePath))
                            {
                                File.Delete(tempZipFilePath);
                            }
                        }
                        catch (Exception exception)
                        {
                            LogSingleton.Instance.Error(exception);
                        }
                        return result;
                    }
                }
                catch (HttpRequestException httpException)
                {
                    LogSingleton.Instance.Error(httpException);
                    // Retries only when the inner exception's exact type is SocketException or
                    // IOException (subclasses don't match) and fewer than MAX_TRY_COUNT attempts
                    // have been made; every other exception is logged and rethrown.
                    if ((httpException.InnerException != null) && (httpException.InnerException.GetType() == typeof(System.Net.Sockets.SocketException) || httpException.InnerException.GetType() == typeof(IOException)))
                    {
                        if (tryCount < MAX_TRY_COUNT)
                        {
                            await Task.Delay(5000);

                            continue;
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends one mail for a single backup folder: it fills the per-folder template, zips that
        /// folder's error CSV if there is one, and puts the folder's FullPath into the subject.
        /// Retries and temp-file cleanup follow the same rules as SendBulkBackupMail.
        /// </summary>
        public async Task<bool> SendEachBackupMail(CipheredNotifySettingModel notifySetting, CipheredConnectSettingModel connectSetting, string accountId, AutoBackupIndividualHistoryModel individualHistory)
        {
            int tryCount = 0;
            while (true)
            {
                tryCount++;
                try
                {
                    using (CommonHttpClient client = new CommonHttpRepository().GetClient(connectSetting.InternetProtocol))
                    {
                        client.UrlPath = _EACH_FOLDER_MAIL_TEMPLATE_FILE_URN;

                        UnApiResponseModel mailTemplate = await client.GetAsync();
                        string body = mailTemplate.Body;

                        body = _GenerateEachBackupMailBody(body, individualHistory);

                        string csvPath = individualHistory.ErrorCSVPath;
                        // Both stay empty when there is no CSV, which makes SendMail send without
                        // an attachment and skips both deletions below.
                        string tempBasePath = string.Empty;
                        string tempZipFilePath = string.Empty;
                        if (!string.IsNullOrWhiteSpace(csvPath))
                        {
                            tempBasePath = Path.Combine(Path.GetTempPath(), CoreConstFactory.Const.APPLICATION_NAME);

                            // A subfolder per ClientAutoBackupId, so mails for different folders
                            // of one account keep separate temp copies.
                            string tempDirPath = Path.Combine(tempBasePath, accountId, individualHistory.ClientAutoBackupId);
                            if (!Directory.Exists(tempDirPath))
                            {
                                Directory.CreateDirectory(tempDirPath);
                            }

                            string tempCSVFilePath = Path.Combine(tempDirPath, Path.GetFileName(csvPath));
                            // The archive takes the CSV's name with a .zip extension, e.g.
                            // errors.csv becomes errors.zip in the same folder.
                            tempZipFilePath = Path.ChangeExtension(tempCSVFilePath, ".zip");
                            if (File.Exists(tempCSVFilePath))
                            {
                                File.Delete(tempCSVFilePath);
                            }
                            File.Copy(csvPath, tempCSVFilePath);

                            using (var archive = ZipFile.Open(tempZipFilePath, ZipArchiveMode.Create))
                            {
                                var readmeEntry = archive.CreateEntryFromFile(tempCSVFilePath, Path.GetFileName(tempCSVFilePath));
                            }
                        }
                        bool result = false;
                        try
                        {
                            result = await SendMail(notifySetting, _NOTIFY_MAIL_TEMPLATE_EACH_BACKUP_SUBJECT.Replace("{backup_dir_name}", individualHistory.FullPath), body, tempZipFilePath);
                        }
                        catch (Exception)
                        {
                            if (!string.IsNullOrWhiteSpace(tempZipFilePath))
                            {
                                File.Delete(tempZipFilePath);
                            }
                            throw;
                        }

                        // 通信の正常・失敗に関わらず、処理後は一時ファイルを削除を行う（削除失敗時は一時フォルダに発生するため、処理やエラーにはしない）
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(tempZipFilePath))
                            {
                                File.Delete(tempZipFilePath);
                            }
                        }
                        catch (Exception exception)
                        {
                            LogSingleton.Instance.Error(exception);
                        }
                        return result;
                    }
                }
                catch (HttpRequestException httpException)
                {
                    LogSingleton.Instance.Error(httpException);
                    // Same retry rule and 5-second wait as the bulk send.
                    if ((httpException.InnerException != null) && (httpException.InnerException.GetType() == typeof(System.Net.Sockets.SocketException) || httpException.InnerException.GetType() == typeof(IOException)))
                    {
                        if (tryCount < MAX_TRY_COUNT)
                        {
                            await Task.Delay(5000);

                            continue;
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Fills one per-folder template from an individual history. For a not-executed entry it
        /// removes the per-status count lines and puts an explanatory sentence in place of the done
        /// line; otherwise each status placeholder gets its count. It serves whole per-folder
        /// templates and the repeated block of the bulk template.
        /// </summary>
        private static string _GenerateEachBackupMailBody(string body, AutoBackupIndividualHistoryModel individualHistory)
        {
            if (individualHistory.Status == BackupHistoryStatus.NotExecute)
            {
                // Line endings are turned into LF first because the removal patterns below end in
                // a bare \n and would not match CRLF text.
                body = body.Replace("\r\n", "\n");
                body = body.Replace("・バックアップステータス : (対象ファイル･フォルダ数)", "");
                body = body.Replace("完了：{rval doneStatus}\n", "パソコンがシャットダウンまたはスリープ状態であったか、ツールがログアウト状態だったため自動バックアップが行えませんでした。");
                body = body.Replace("差分なし:{rval NoDifferenceStatus}\n", "");
                body = body.Replace("未完了(中断)：{rval cancelledStatus}\n", "");
                body = body.Replace("未完了(容量不足)：{rval capacityShortageStatus}\n", "");
                body = body.Replace("未完了(禁止文字検出)：{rval forbiddenCharactersStatus}\n", "");
                body = body.Replace("未完了(アクセス不可)：{rval inaccessibleStatus}\n", "");
                body = body.Replace("未完了(通信エラー)：{rval communicationErrorStatus}\n", "");
                body = body.Replace("未完了(メモリ不足)：{rval insufficientMemoryStatus}\n", "");
                body = body.Replace("未完了(設定内容不正)：{rval illegalSettingsStatus}\n", "");
                body = body.Replace("未完了(パス長超過)：{rval pathLengthTooLongStatus}\n", "");
                body = body.Replace("未完了(不慮の事態)：{rval unexpectedSituationStatus}\n", "");
                body = body.Replace("詳細については､添付のcsvファイル､またはツールを起動しバックアップ状況詳細画面にてご確認ください。\n", "");
                // After the removals, only the path, the times, the size and the two totals are
                // left to fill.
                body = body.Replace("{rval path}", individualHistory.FullPath);
                body = body.Replace("{rval start_datetime}", individualHistory.BeginTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"));
                body = body.Replace("{rval end_datetime}", individualHistory.EndTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"));
                body = body.Replace("{rval num}", individualHistory.AllStatusesCountSumForOutput.ToString());

                body = body.Replace("{rval size}", SizeUnitUtil.GetSizeTextWithUnit(individualHistory.TotalFileSize));
                body = body.Replace("{rval err_num}", individualHistory.IncompletedCountSumForOutput.ToString());
            }
            else
            {
                // The end time stays blank when EndTime is DateTime.MinValue, so an entry with no
                // recorded end prints nothing instead of the minimum date.
                string end_datetimeText = "";
                if (individualHistory.EndTime != DateTime.MinValue)
                {
                    end_datetimeText = individualHistory.EndTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                }

                body = body.Replace("{rval path}", individualHistory.FullPath);
                body = body.Replace("{rval doneStatus}", individualHistory.CompletedStatusCount.ToString());
                body = body.Replace("{rval NoDifferenceStatus}", individualHistory.NoDifferenceStatusCount.ToString());
                body = body.Replace("{rval capacityShortageStatus}", individualHistory.CapacityShortageStatusCount.ToString());
                body = body.Replace("{rval forbiddenCharactersStatus}", individualHistory.ProhibitedCharacterStatusCount.ToString());
                body = body.Replace("{rval inaccessibleStatus}", individualHistory.NoAuthorityStatusCount.ToString());
                body = body.Replace("{rval communicationErrorStatus}", individualHistory.CommunicationErrorStatusCount.ToString());
                body = body.Replace("{rval insufficientMemoryStatus}", individualHistory.MemoryShortageStatusCount.ToString());
                body = body.Replace("{rval illegalSettingsStatus}", individualHistory.PreferenceFraudStatusCount.ToString());
                // 下記のように、置換文字列により電源断による中断ステータス件数を加える。
                body = body.Replace("未完了(不慮の事態)", "未完了(電源断による中断)：" + individualHistory.PowerOffInterruptionStatusCount.ToString() + "\n" +
                                                          "未完了(ファイルサイズ超過)：" + individualHistory.FileSizeOverStatusCount.ToString() + "\n" +
                                                          "未完了(端末認証制限中)：" + individualHistory.TerminalAuthAccessRestrictStatusCount.ToString() + "\n" +
                                                          "未完了(フォルダ作成失敗)：" + individualHistory.FolderCreateErrorStatusCount.ToString() + "\n" +
                                                          "未完了(不慮の事態)");
                // The rewrite above replaces only the label, so the placeholder after it is still
                // there for this line: "未完了(不慮の事態)：{rval unexpectedSituationStatus}" becomes four
                // new count lines followed by the original line with its count filled in.
                body = body.Replace("{rval unexpectedSituationStatus}", individualHistory.UnexpectedErrorStatusCount.ToString());
                body = body.Replace("{rval pathLengthTooLongStatus}", individualHistory.PathLengthTooLongStatusCount.ToString());
                body = body.Replace("{rval cancelledStatus}", individualHistory.CancelledStatusCount.ToString());
                body = body.Replace("{rval start_datetime}", individualHistory.BeginTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"));
                body = body.Replace("{rval end_datetime}", end_datetimeText);
                body = body.Replace("{rval num}", individualHistory.AllStatusesCountSumForOutput.ToString());
                body = body.Replace("{rval size}", SizeUnitUtil.GetSizeTextWithUnit(individualHistory.TotalFileSize));
                body = body.Replace("{rval err_num}", individualHistory.IncompletedCountSumForOutput.ToString());
            }
            return body;
        }

        /// <summary>
        /// Fetches the test template and sends its body unchanged under the test subject, with no
        /// retry and no attachment.
        /// </summary>
        public async Task<bool> SendTestMail(CipheredNotifySettingModel notifySetting, CipheredConnectSettingModel connectSetting)
        {
            using (CommonHttpClient client = new CommonHttpRepository().GetClient(connectSetting.InternetProtocol))
            {
                client.UrlPath = _TEST_MAIL_TEMPLATE_FILE_URN;

                UnApiResponseModel mailTemplate = await client.GetAsync();
                return await SendMail(notifySetting, _NOTIFY_TEST_MAIL_TEMPLATE_SUBJECT, mailTemplate.Body);
            }
        }

        /// <summary>
        /// Sends a fixed notice that the auto backup was skipped because a restore or delete was
        /// running; the body is built here, so no template is fetched.
        /// </summary>
        public async Task<bool> SendServiceMail(CipheredNotifySettingModel notifySetting, CipheredConnectSettingModel connectSetting)
        {
            using (new CommonHttpRepository().GetClient(connectSetting.InternetProtocol))
            {
                return await SendMail(
                    notifySetting
                    , _NOTIFY_MAIL_TEMPLATE_SERVICE_BACKUP_SUBJECT
                    , "復元または削除を実行していたため自動バックアップが行えませんでした。\r\n復元または削除の完了後にお客様にてバックアップの再実行をお願いします。"
                );
            }
        }

        /// <summary>
        /// Opens an SMTP session, sends a plain-text multipart message with an optional file
        /// attachment, and closes the session. Returns true after a successful send; any failure is
        /// logged and rethrown, and the session is disconnected in every case.
        /// </summary>
        public async Task<bool> SendMail(CipheredNotifySettingModel model, string subject, string bodyTemplate, string attachFilePath = "")
        {
            using (SmtpClient smtp = new SmtpClient())
            {
                try
                {
                    // Connect and Authenticate are synchronous MailKit calls, so they run on a
                    // thread-pool task instead of blocking the caller.
                    bool connectResult = await Task.Run(() =>
                    {
                        try
                        {
                            // A missing Port is passed as 0 by GetValueOrDefault; with SSL off the
                            // socket option is None, so the session runs without TLS.
                            smtp.Connect(model.UncipheredServerName, model.Port.GetValueOrDefault(), model.IsEnableSsl ? SecureSocketOptions.Auto : SecureSocketOptions.None);
                            smtp.Authenticate(model.UncipheredUserName, model.UncipheredPassword);
                            smtp.SslProtocols = model.IsEnableSsl ? System.Security.Authentication.SslProtocols.Tls12 : System.Security.Authentication.SslProtocols.None;
                            return true;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    });
                    if (!connectResult)
                    {
                        return false;
                    }

                    MimeMessage mail = new MimeMessage();
                    BodyBuilder body = new BodyBuilder();

                    // The sender shows _ADDRESS_NAME as its display name; up to two recipients are
                    // added, and blank addresses are skipped.
                    mail.From.Add(new MailboxAddress(_ADDRESS_NAME, model.UncipheredSendFromAddress));
                    if (!string.IsNullOrWhiteSpace(model.UncipheredSendToAddress1))
                    {
                        mail.To.Add(new MailboxAddress("", model.UncipheredSendToAddress1));
                    }
                    if (!string.IsNullOrWhiteSpace(model.UncipheredSendToAddress2))
                    {
                        mail.To.Add(new MailboxAddress("", model.UncipheredSendToAddress2));
                    }

                    mail.Subject = subject;

                    // The plain-text body is wrapped in a multipart even when no attachment
                    // follows.
                    TextPart bodyPart = new TextPart("Plain");
                    bodyPart.Text = bodyTemplate;

                    Multipart multiPart = new Multipart();
                    multiPart.Add(bodyPart);

                    FileStream fs = null;
                    try
                    {
                        // The attachment stream stays open until SendAsync finishes and is
                        // disposed in the finally block, whether sending succeeds or fails.
                        if (!string.IsNullOrWhiteSpace(attachFilePath))
                        {
                            fs = File.OpenRead(attachFilePath);
                            // Base64 transfer encoding under the file's own name, such as the zip
                            // built by the bulk or per-folder send.
                            MimePart attachment = new MimePart()
                            {
                                Content = new MimeContent(fs, ContentEncoding.Default),
                                ContentDisposition = new ContentDisposition(),
                                ContentTransferEncoding = ContentEncoding.Base64,
                                FileName = Path.GetFileName(attachFilePath)
                            };
                            multiPart.Add(attachment);
                        }
                        mail.Body = multiPart;

                        await smtp.SendAsync(mail);
                    }
                    finally
                    {
                        fs?.Dispose();
                    }
                }
                catch (Exception exception)
                {
                    LogSingleton.Instance.Error(exception);
                    throw;
                }
                finally
                {
                    // Runs after success or failure; true sends QUIT before the SmtpClient is
                    // disposed.
                    smtp.Disconnect(true);
                }
            }
            return true;
        }
    }
}
