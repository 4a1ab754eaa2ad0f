/*
 * Checks a remote version file and, when it reports a newer version than the one passed in,
 * downloads the installer and hands control to a separate updater process. Connection settings are
 * loaded first; a missing or unreadable settings file is logged and replaced by a default one, and
 * the run goes on with default values. The settings' protocol selects the HTTP clients, while the
 * injection model's protocol selects which download URL to use. The order at the end matters: the
 * installer is fully downloaded, then the companion process is stopped, the updater is started,
 * and only then is this process stopped.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.API.Repositories.Update;
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using System.Diagnostics;

namespace GalmeRen.Core.Controllers.Update
{
    /// <summary>
    /// アップデートの処理を制御
    /// </summary>
    public class AutoUpdaterController
    {
        public async Task ExecUpdate(CommonInjectionModel injectionModel, Version version, Action killFriendProcessAction, Action killSelfAction)
        {
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new GalmeRen.Core.Models.CipheredConnectSettingModel();
            try
            {
                try
                {
                    // Loaded values are copied into the model created above, so if loading fails,
                    // connectSetting keeps its default values for the rest of the method.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                catch (FileNotExistException loadEx)
                {
                    // 死活が不明なパターン
                    LogSingleton.Instance.Error(loadEx);
                    // Overwrites the settings file with defaults; if this save throws, the outer
                    // catch logs the exception and rethrows it.
                    connectSettingRepository.SaveDefault(new GalmeRen.Core.Models.CipheredConnectSettingModel());
                }
                catch (MessagePackSerializationException mpsex)
                {
                    // 死活が不明なパターン
                    LogSingleton.Instance.Error(mpsex);
                    connectSettingRepository.SaveDefault(new GalmeRen.Core.Models.CipheredConnectSettingModel());
                }
                catch(Exception)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Fromエラー
                LogSingleton.Instance.Error(ex);
                throw;
            }

            var repository = new VersionCheckXmlRepository();
            var client = repository.GetClient(connectSetting.InternetProtocol);
            // The client comes from the loaded or default settings' protocol, not from
            // injectionModel.
            var response = await client.GetAsync(injectionModel, CoreConstFactory.Const.STATIC_REMOTE_FILE_SERVICE_NAME);
            // バージョンが最新なら何もしない
            if (Version.TryParse(response.Version, out var remoteVersion) ? remoteVersion.CompareTo(version) <= 0 : response.Version.CompareTo(version.ToString()) <= 0)
            {
                // Reached when the remote version is equal or older. A parseable string is
                // compared as a Version, so remote 1.2.0 against local 1.10.0 counts as older and
                // lands here; anything else is compared as a culture-sensitive string against
                // version.ToString(). Throwing stops the method before any file is touched.
                throw new GalmeRenAppException("");
            }

            // DLするファイルのURLを取得
            string downloadUrl = injectionModel.InternetProtocol switch
            {
                InternetProtocolType.IPv4 => response.DownloadUrl,
                InternetProtocolType.IPv6 => response.DownloadUrlIpv6,
                InternetProtocolType.AiO_Internet => response.DownloadUrlInternet,
                InternetProtocolType.AiO_Network => response.DownloadUrlAio,
                InternetProtocolType.WestLine => response.DownloadUrlIpv6West,
            };

            // インストーラの最新版ダウンロード
            var outputDir = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "Installer");
            var installerPath = Path.Combine(outputDir, "Installer.exe");
            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }

            if(File.Exists(installerPath))
            {
                File.Delete(installerPath);
            }
            var repo = new FetchNewInstallerRepository();
            var fetchNewInstallerClient = repo.GetClient(connectSetting.InternetProtocol);
            // Writes to the same path as installerPath; awaiting here makes the download finish
            // before any process is stopped.
            await Task.Run(async () => await fetchNewInstallerClient.GetAsync(downloadUrl, Path.Combine(outputDir, "Installer.exe")));

            // 起動中のプロセスを終了させる
            killFriendProcessAction();

            // 起動する
            var updaterPath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "Updater.exe");
            // Maps the build mode to the argument given to Updater.exe; an AppMode value not
            // listed makes the switch expression throw SwitchExpressionException.
            var buildVariant = CoreConstFactory.Const.APP_MODE switch
            {
                AppMode.PRO => "PRO",
                AppMode.PC => "PC",
                AppMode.VPN => "VPN",
                AppMode.OEM => "OEM",
            };
            var psi = new ProcessStartInfo()
            {
                FileName = updaterPath,
                Arguments = buildVariant,
                CreateNoWindow = true,
                UseShellExecute = true,
            };
            // Process.Start does not wait for the updater to exit, so killSelfAction runs while
            // the updater is already running.
            Process.Start(psi);

            // 終了する
            killSelfAction();
        }
    }
}
