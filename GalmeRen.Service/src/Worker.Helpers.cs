/*
 * Provides the Worker's helpers for login, missed-backup history, backup settings, network drive
 * mounting, IPv6 and hosts checks, and session renewal. The login path loads the ciphered login
 * and connect settings and fills the shared _loginSetting, _accountConnectSetting and
 * _injectionModel fields, which later API calls read. _LoadBackupSetting and
 * RenewConnectingSettings call _ExecLoginAsync first when _IsLogin() is false, because they depend
 * on the account data the login sets. The network drive helpers run net use as child processes
 * with 3-second waits. The hosts helpers read and rewrite the system hosts file and probe the host
 * over HTTPS.
 */
#nullable disable
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.API.Utils;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using Microsoft.Extensions.Hosting;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace GalmeRen.Service;

/// <summary>
/// ワーカー
/// </summary>
public partial class Worker : BackgroundService
{
    /// <summary>
    /// セッション切れ時のログイン処理を実行
    /// </summary>
    /// <returns></returns>
    private async Task _ExecLoginAsyncBySessionOut()
    {
        // coreConst is used only for APP_MODE, when the security-folder error message is chosen
        // below.
        var coreConst = CoreConstFactory.Const;
        var loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
        try
        {
            // The loaded values are copied into the shared _loginSetting field. A load failure is
            // logged and rethrown, so no login is attempted.
            _loginSetting.Copy(loginSettingRepository.LoadDefault());
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }

        // connectSetting stays local. Its InternetProtocol picks the login client, and its
        // per-account entry is copied into _accountConnectSetting after login.
        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
        try
        {
            connectSetting.Copy(connectSettingRepository.LoadDefault());

        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }

        try
        {
            // The client is disposed when the block ends. Any exception inside, including from
            // PostAsync, is logged by the outer catch and rethrown to the caller.
            using (var loginClient = new LoginRepository().GetClient(connectSetting.InternetProtocol))
            {
                // ImageId and ImageAuthentication are sent as null, so this path logs in with the
                // ID and password only.
                var loginRequestModel = new LoginRequestModel
                {
                    LoginId = _loginSetting.UncipheredLoginId,
                    Password = _loginSetting.UncipheredPassword,
                    ImageId = null,
                    ImageAuthentication = null,
                };

                var loginResponse = await loginClient.PostAsync(loginRequestModel);
                // The entry is looked up by the AccountId the server returns, so the terminal auth
                // ID set below belongs to the account that actually logged in.
                _accountConnectSetting.Copy(connectSetting.FindByAccountId(loginResponse.AccountId));

                //API呼び出しに必要な共通情報の抽出
                //LoginIDはハッシュ値につき有効かつ開示して問題なし
                _injectionModel.LoginId = _loginSetting.UncipheredLoginId;
                // These _injectionModel fields are the common values sent with later API calls.
                // RenewConnectingSettings later replaces SessionId and TerminalAuthId.
                _injectionModel.AccountId = loginResponse.AccountId;
                _injectionModel.SessionId = loginResponse.SessionId;
                _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
                // IPv4 maps to TerminalAuth, and every other protocol value maps to LineAuth.
                _injectionModel.AuthType = connectSetting.InternetProtocol == InternetProtocolType.IPv4 ?
                                            AuthenticationType.TerminalAuth : AuthenticationType.LineAuth; //接続方式に対して認証方式決め打ち
                _injectionModel.InternetProtocol = connectSetting.InternetProtocol;

                //取得したアカウントIDをログクラスに設定
                LogSingleton.Instance.AccountId = loginResponse.AccountId;

                LogSingleton.Instance.InfoLoginResult(loginResponse, connectSetting);

                // The error is logged only when the protocol needs the authority check and the
                // server reports SecurityFolderAccess as 0. Nothing is thrown, so the login still
                // stands.
                if (CommonUtil.IsNeedSecurityFolderAuthorityCheck(_injectionModel.InternetProtocol) && loginResponse.SecurityFolderAccess == 0)
                {
                    //SecurityFolderへのアクセス権限なし
                    var messageId = coreConst.APP_MODE switch
                    {
                        AppMode.OEM => MessagesForUsers.E_COMMON_090028__端末認証エラー__ログイン後に端末認証によるセキュリティフォルダアクセスが拒否に設定,
                        _ when coreConst.APP_MODE != AppMode.OEM => MessagesForUsers.E_COMMON_090027__端末認証エラー__ログイン後に端末認証によるセキュリティフォルダアクセスが拒否に設定,
                        _ => throw new GalmeRenAppException("存在しないアプリモード"),
                    };
                    // Output is forced when _IsLogin() returns false.
                    LogSingleton.Instance.Error(messageId.Message(), isForcedOutputLog: !_IsLogin());
                }
            }
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }
    }


    /// <summary>
    /// 未実行履歴作成
    /// </summary>
    /// <param name="backupSetting"></param>
    /// <param name="dt"></param>
    private void _CreateNotExecutedExclusiveHistories(BackupSettingModel backupSetting, DateTime dt)
    {
        // One parent history record is added for the whole source list, with mode Timer and status
        // NotExecute. Its returned ID keys the per-source records updated in the loop.
        var repo = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();

        var clientAutoBackupHistoryId = repo.AddAutoBackupHistory(
            backupSetting.BackupSourceList,
            _injectionModel.AccountId,
            AutoBackupExecMode.Timer,
            BackupHistoryStatus.NotExecute
        );
        // Each source's individual record is loaded, stamped and saved back under the same
        // account, parent ID and ClientAutoBackupId.
        foreach (var (backupSource, index) in
                    backupSetting.BackupSourceList.Select((backupSource, index) => (backupSource, index)))
        {
            LogSingleton.Instance.Debug("未実行履歴の作成,バックアップ元:" + backupSource.BackupSourceFolderFullPath + ",自動バックアップID:" + backupSource.ClientAutoBackupId, isForcedOutputLog: !_IsLogin());
            var autoBackupIndividualHistoryModel =
                repo.LoadAutoBackupIndividualHistory(_injectionModel.AccountId, clientAutoBackupHistoryId, backupSource.ClientAutoBackupId);
            // Both times get dt, so a missed run is recorded as a zero-length span; a run missed
            // at 02:00 gets BeginTime = EndTime = 02:00.
            autoBackupIndividualHistoryModel.BeginTime = autoBackupIndividualHistoryModel.EndTime = dt;
            repo.SaveAutobackupIndividualHistory(
                autoBackupIndividualHistoryModel,
                _injectionModel.AccountId,
                clientAutoBackupHistoryId,
                backupSource.ClientAutoBackupId
            );
        }
    }

    /// <summary>
    /// 未実行日時を列挙
    /// </summary>
    /// <param name="sleepingTime"></param>
    /// <param name="wakeupTime"></param>
    /// <param name="backupSetting"></param>
    /// <returns></returns>
    private IEnumerable<DateTime> _EnumerateNotExecutedDates(
        DateTime sleepingTime,
        DateTime wakeupTime,
        BackupSettingModel backupSetting
    )
    {
        // The times are converted to local time only for this debug text. The values passed on are
        // unchanged.
        LogSingleton.Instance.Debug(
            $"停止：{sleepingTime.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff}、復帰：{wakeupTime.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff}"
        );

        // With auto backup disabled, no missed dates are reported, whatever the sleep span.
        if (!backupSetting.IsEnableAutoBackup)
        {
            return Enumerable.Empty<DateTime>();
        }

        // Daily yields all seven DayOfWeek values. SpecifyTheDayOfWeek keeps the positions of true
        // flags as DayOfWeek values (0 = Sunday), so flags
        // [false,true,false,true,false,false,false] give Monday and Wednesday. Any other timing
        // throws ArgumentException.
        var weeklyDays = backupSetting.AutoBackupTiming switch
        {
            AutoBackupTiming.Daily => Enum.GetValues<DayOfWeek>(),
            AutoBackupTiming.SpecifyTheDayOfWeek =>
                backupSetting.IsEnableBackupTimingOnWeekList
                    .Select((flag, i) => (
                        flag,
                        (DayOfWeek)Enum.ToObject(typeof(DayOfWeek), i)
                    ))
                    .Where(x => x.flag == true)
                    .Select(x => x.Item2)
                    .ToArray()
            ,
            _ => throw new ArgumentException(),
        };

        // The four-argument overload does the date work. ToArray runs its enumeration once, here,
        // rather than each time the caller iterates.
        return _EnumerateNotExecutedDates(sleepingTime, wakeupTime, backupSetting, weeklyDays).ToArray();
    }



    /// <summary>
    /// バックアップ設定読み込み
    /// </summary>
    private async Task<BackupSettingModel> _LoadBackupSetting()
    {
        var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
        BackupSettingModel backupSetting = new BackupSettingModel();
        // Login comes first because the settings file is looked up by the logged-in account ID
        // held in _accountConnectSetting.
        if (!_IsLogin())
        {
            await _ExecLoginAsync();
        }
        //バックアップ設定読み込み
        try
        {
            try
            {
                // On success, the loaded model replaces the default instance created above.
                backupSetting = backupSettingRepository.LoadDefault(_accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (Exception ex) when (ex is FileNotExistException || ex is MessagePackSerializationException)
            {
                //設定ファイルが読み取れなかったためデフォルト設定で保存
                LogSingleton.Instance.Error(ex);
                // A missing or undecodable file is replaced on disk with a fresh default. The
                // method then returns the default BackupSettingModel created above, not null.
                backupSettingRepository.SaveDefault(new BackupSettingModel(), _accountConnectSetting.UncipheredLoggedInAccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Any other load failure, or a failing SaveDefault, makes the method return null,
                // so callers must handle null.
                return null;
            }
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            return null;
        }

        return backupSetting;
    }


    /// <summary>
    /// ネットワークドライブのマウント状態確認
    /// </summary>
    /// <param name="physicalPath">物理パス</param>
    /// <param name="id">ログインID</param>
    /// <param name="password">パスワード</param>
    /// <param name="driveLetter">ドライブ文字</param>
    /// <returns>マウント状態</returns>
    private async Task<bool> _CheckNetworkDrveMountable(string physicalPath, string id, string password, string driveLetter)
    {
        var result = false;
        // DriveInfo is built from the lowercased letter. Its DriveType drives the steps: Network
        // means the letter is already mapped, and NoRootDirectory means it is free.
        var driveInfo = new DriveInfo(driveLetter.ToLower());
        if (driveInfo.DriveType == DriveType.Network)
        {
            // オフライン時はネットワークドライブを切断
            LogSingleton.Instance.Debug(string.Format("ネットワークドライブ切断 開始：{0}", driveLetter));
            // The existing mapping is removed with cmd /c net use X: /delete /y. The process gets
            // up to 3 seconds, and Kill is called regardless.
            using (var process = new Process())
            {
                // ドライブ文字を切断
                var arguments = new StringBuilder();
                arguments.AppendFormat(@"/c net use {0}: /delete /y", driveLetter);    // オフライン時はネットワークドライブ削除

                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.Arguments = arguments.ToString();
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                process.WaitForExit(3 * 1000);
                process.Kill();

                // 連続でネットワークドライブ操作を行った場合オフライン時にエラーが発生するため１５秒待機する
                await Task.Delay(TimeSpan.FromSeconds(15));
            }

            LogSingleton.Instance.Debug(string.Format("ネットワークドライブ切断 完了：{0}", driveLetter));
        }
        // This is a separate if, not an else. A letter released by the delete above can be
        // reconnected in the same call when DriveType now reports NoRootDirectory.
        if (driveInfo.DriveType == DriveType.NoRootDirectory)
        {
            // Trailing backslashes are removed, so \\server\share\ becomes \\server\share in the
            // command.
            var networkPhysicalPath = physicalPath.TrimEnd('\\');
            LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 開始：{0}:{1}", driveLetter, networkPhysicalPath));
            using (var process = new Process())
            {
                var arguments = new StringBuilder();
                // argumentsForLog mirrors the real command but shows the user and password as
                // asterisks of the same length. An 8-character password logs as eight asterisks.
                var argumentsForLog = new StringBuilder();
                arguments.AppendFormat(@"use {0}: ""{1}"" /persistent:no", driveLetter, networkPhysicalPath);
                argumentsForLog.AppendFormat(@"use {0}: ""{1}"" /persistent:no", driveLetter, networkPhysicalPath);
                // The user and password are appended only when they are non-empty, so an empty ID
                // leaves net use to pick the credentials.
                if (!string.IsNullOrEmpty(id))
                {
                    arguments.AppendFormat(@" /user:""{0}""", id);
                    argumentsForLog.AppendFormat(@" /user:""{0}""", new string('*', id.Length));
                }
                if (!string.IsNullOrEmpty(password))
                {
                    arguments.AppendFormat(@" ""{0}""", password);
                    argumentsForLog.AppendFormat(@" ""{0}""", new string('*', password.Length));
                }

                LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 コマンド ：{0}", argumentsForLog.ToString()));

                // net.exe is started directly, with stdout and stderr redirected so the failure
                // branch can log them.
                process.StartInfo.FileName = "net.exe";
                process.StartInfo.Arguments = arguments.ToString();
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                process.WaitForExit(3 * 1000);

                // Failure means the process is still running after 3 seconds or exited with a
                // nonzero code. For a still-running process, reading ExitCode below throws
                // InvalidOperationException, and that exception lands in the catch.
                if ((!process.HasExited) || (process.ExitCode != 0))
                {
                    try
                    {
                        LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 失敗：{0}:{1}", driveLetter, networkPhysicalPath));
                        // ﾒﾓﾘ情報を取得できなかった場合はエラーログを出力しない
                        if (process.ExitCode != -1)
                        {
                            // ReadToEnd is called only after the process has exited, so the
                            // redirected streams are complete.
                            LogSingleton.Instance.Debug(string.Format("Standard Output {0}", process.StandardOutput.ReadToEnd()));
                            LogSingleton.Instance.Debug(string.Format("Standard Error {0}", process.StandardError.ReadToEnd()));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        // ネットワークドライブへ接続出来なかった場合、入力待ち状態となるため終了させる
                        LogSingleton.Instance.Debug(string.Format("入力待ちで停止"));
                    }
                }
                else
                {
                    // result becomes true only when net use exits with code 0 within the 3-second
                    // wait.
                    result = true;
                    LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 成功：{0}:{1}", driveLetter, networkPhysicalPath));
                }
                // Kill ends a net.exe that is left waiting for input.
                process.Kill();
            }
        }

        //後始末
        try
        {
            // DriveType is read again. If the letter now reports Network, including a mapping just
            // made above, it is removed again, so the letter is left unmapped while result still
            // reports whether the connect succeeded.
            if (driveInfo.DriveType == DriveType.Network)
            {
                using (var process = new Process())
                {
                    // ドライブ文字を切断
                    var arguments = new StringBuilder();
                    arguments.AppendFormat(@"/c net use {0}: /delete /y", driveLetter);    // オフライン時はネットワークドライブ削除

                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.Arguments = arguments.ToString();
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.Start();
                    process.WaitForExit(3 * 1000);

                    process.Kill();
                }
            }
        }
        catch (Exception ex)
        {
            // Cleanup errors are only logged and do not change result.
            LogSingleton.Instance.Error(ex);
        }
        return result;
    }

    /// <summary>
    /// ネットワークドライブ確認
    /// </summary>
    /// <param name="physicalPath"></param>
    /// <returns></returns>
    private async Task<bool> _CheckIsMountedNetworkDrve(string physicalPath)
    {
        // Each drive's universal name from NetworkDriveUtil is compared with physicalPath using
        // ordinal, case-sensitive string equality. A trailing backslash or a case difference
        // therefore means not mounted.
        return DriveInfo.GetDrives().Any(x => NetworkDriveUtil.GetUniversalName(x.Name) == physicalPath);
    }
    /// <summary>
    /// IPv6接続状態確認
    /// </summary>
    /// <returns>接続状態</returns>
    private async Task<bool> _CheckIPv6Connection()
    {
        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
        try
        {
            try
            {
                // The loaded values are copied into the local model created above.
                connectSetting.Copy(connectSettingRepository.LoadDefault());
            }
            catch (Exception ex) when (ex is FileNotExistException || ex is MessagePackSerializationException)
            {
                LogSingleton.Instance.Error(ex);
                // A missing or undecodable file is replaced with a default, and the check
                // continues with the fresh default model.
                connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
            }
        }
        catch (Exception ex)
        {
            //ローカルの設定ファイルの読み取りに失敗した場合実行不能とする
            LogSingleton.Instance.Error(ex);
            // Other load errors, or a failing SaveDefault, are logged and rethrown rather than
            // reported as false.
            throw;
        }

        try
        {
            var iPv6XmlRepository = new IPv6CheckXmlRepository();
            var client = iPv6XmlRepository.GetClient(connectSetting.InternetProtocol);
            // The response is not inspected. Any call that completes counts as connected, and any
            // exception counts as not connected.
            var response = await client.GetAsync(_injectionModel, CoreConstFactory.Const.STATIC_REMOTE_FILE_SERVICE_NAME);
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            return false;
        }

        //正常に返却されていれば接続確認済み
        return true;
    }

    /// <summary>
    /// HOSTS設定状態確認
    /// </summary>
    /// <param name="internetProtocolType"></param>
    /// <returns></returns>
    private async Task _UpdateHostsSetting(InternetProtocolType internetProtocolType)
    {
        // Returns at once when _CheckHostsSetting reports no work needed. That covers every
        // non-OEM mode and every non-IPv6 protocol.
        if (await _CheckHostsSetting(internetProtocolType))
        {
            return;
        }
        try
        {
            var hostName = new Uri(UrlUtil.GetBaseUrl(internetProtocolType)).Host;
            var systemRoot = System.Environment.GetEnvironmentVariable("SystemRoot");
            // The hosts path is built from the SystemRoot environment variable.
            var hostsFilePath = systemRoot + @"\system32\drivers\etc\hosts";

            // アクセスが失敗してしまう場合は後で元通りにするため記載を残す
            var baseText = string.Empty;
            // Every line containing the host name is dropped. The remaining lines are kept in
            // baseText so the file can be restored.
            using (var sr = new StreamReader(hostsFilePath))
            {
                while (sr.Peek() >= 0)
                {
                    var temp = sr.ReadLine();
                    if (!temp.Contains(hostName))
                    {
                        baseText += (temp + System.Environment.NewLine);
                    }
                }
            }

            // 一度記載を削除しておく
            System.IO.File.WriteAllText(hostsFilePath, baseText);

            // The lookup runs after the old host lines were written out. Each resolved address is
            // tried in turn: the file is rewritten with baseText plus one "address host" line,
            // then an HTTPS GET is sent.
            var ipAddresses = Dns.GetHostAddresses(hostName);
            var canConnect = false;
            foreach (var ipAddress in ipAddresses)
            {
                var outputText = baseText + ipAddress.ToString() + " " + hostName + System.Environment.NewLine;
                System.IO.File.WriteAllText(hostsFilePath, outputText);

                // 接続できるか確認
                try
                {
                    using (var httpClient = new HttpClient())
                    using (var request = new HttpRequestMessage(new HttpMethod("GET"), "https://" + hostName))
                    {
                        var response = await httpClient.SendAsync(request);
                        // Any response counts, since the status code is not checked. The first
                        // address that answers stays in the hosts file.
                        canConnect = true;
                        // 接続できた時点でループを抜ける
                        break;
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            }
            // When no address answers, the file keeps no line for the host at all.
            if (!canConnect)
            {
                // 記載を元通りにしておく
                System.IO.File.WriteAllText(hostsFilePath, baseText);
            }
        }
        catch (Exception ex)
        {
            // Failures to read or write the file, or to resolve the host, are only logged, and the
            // method returns normally.
            LogSingleton.Instance.Error(ex);
        }
    }

    /// <summary>
    /// HOSTS設定状態確認
    /// </summary>
    /// <param name="internetProtocolType"></param>
    /// <returns></returns>
    private async Task<bool> _CheckHostsSetting(InternetProtocolType internetProtocolType)
    {
        // カスタマーケアサービス以外はHOSTS設定は不要
        // IPv6接続以外はHOSTS設定は不要
        if (CoreConstFactory.Const.APP_MODE != AppMode.OEM ||
            internetProtocolType != InternetProtocolType.IPv6)
        {
            // Outside OEM mode, or with any protocol other than IPv6, the setting counts as fine
            // and no hosts work is needed.
            return true;
        }

        try
        {
            var hostName = new Uri(UrlUtil.GetBaseUrl(internetProtocolType)).Host;
            var systemRoot = System.Environment.GetEnvironmentVariable("SystemRoot");
            var hostsFilePath = systemRoot + @"\system32\drivers\etc\hosts";

            var isSetting = false;
            using (var sr = new StreamReader(hostsFilePath))
            {
                while (sr.Peek() >= 0)
                {
                    var temp = sr.ReadLine();
                    // Contains is a substring test, so any line that mentions the host name counts
                    // as a setting.
                    if (temp.Contains(hostName))
                    {
                        isSetting = true;
                        break;
                    }
                }
            }
            if (!isSetting)
            {
                return false;
            }

            // 接続できるか確認
            try
            {
                // A GET that completes with any status confirms the entry. An exception returns
                // false, which makes _UpdateHostsSetting rewrite the file.
                using (var httpClient = new HttpClient())
                using (var request = new HttpRequestMessage(new HttpMethod("GET"), "https://" + hostName))
                {
                    var response = await httpClient.SendAsync(request);
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                return false;
            }
        }
        catch (Exception ex)
        {
            // Errors reading the hosts file are logged and fall through to true, so no update
            // follows.
            LogSingleton.Instance.Error(ex);
        }
        return true;
    }


    /// <summary>
    /// 一括処理結果通知用メッセージ追加
    /// </summary>
    /// <param name="notifyResultMessage"></param>
    public void AddNotifyResultMessage(NotifyResult notifyResultMessage)
    {
        // The result of Clone() is stored, not the caller's instance.
        _notifyList.Add(notifyResultMessage.Clone());
    }


    /// <summary>
    /// 接続情報を更新
    /// </summary>
    /// <returns></returns>
    private async Task<CipheredConnectSettingModel> RenewConnectingSettings()
    {
        // Login comes first so that _IsLogin() below can select the account entry.
        if (!_IsLogin())
        {
            await _ExecLoginAsync();
        }

        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        CipheredConnectSettingModel connectSetting;
        try
        {
            // Unlike the other loaders, a missing or undecodable file is not replaced with a
            // default here. Every load error is logged and rethrown.
            connectSetting = connectSettingRepository.LoadDefault();
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }

        if (_IsLogin())
        {
            // The _accountConnectSetting reference is replaced, not copied into, with the entry
            // for the current AccountId, and TerminalAuthId follows it.
            _accountConnectSetting = connectSetting.FindByAccountId(_injectionModel.AccountId); // Accountの変更（FA9001対応）
            _injectionModel.TerminalAuthId = _accountConnectSetting.UncipheredTerminalAuthId;
        }

        // セッション更新
        using (var loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol))
        {
            // The session check runs through ExecuteApiWithRetryAsync. Each successful response's
            // SessionId replaces the one in _injectionModel that later API calls send.
            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                var response = await loginSessionCheckClient.GetAsync(_injectionModel);
                _injectionModel.SessionId = response.SessionId;
            });
        }


        // The freshly loaded settings are returned so GetMultiplicity can pass them on.
        return connectSetting;
    }


    /// <summary>
    /// 実行多重度に応じたバックアップの状態取得待ち時間
    /// </summary>
    /// <returns>状態取得待ち時間</returns>
    private int GetMultiplicity()
    {
        // connectSetting starts as null and stays null if the renewal below fails.
        var connectSetting = default(CipheredConnectSettingModel);
        try
        {
            // 最新状態へ更新
            var task = RenewConnectingSettings();
            // Wait blocks the calling thread on the async renewal. Any failure, including login or
            // session errors, is swallowed by the empty catch.
            task.Wait();
            connectSetting = task.Result;
        }
        catch
        {
            //失敗したら初期化済のConnectSettingで進める
        }

        // 実行多重度を取得
        var task2 = APIMultiplicityUtil.GetMultiplicity(connectSetting);
        // Wait blocks again. A failure in GetMultiplicity surfaces as an AggregateException to the
        // caller, not swallowed.
        task2.Wait();
        return task2.Result;
    }

}
