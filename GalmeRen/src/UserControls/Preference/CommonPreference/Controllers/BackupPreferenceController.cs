/*
 * Edits a backup settings model in memory. It fills in the backup destination from two server
 * calls, adds backup source folders, and copies the weekly timing settings over.
 * UpdateBackupDestination first loads the ciphered connection settings for the account, creating
 * and saving them if loading fails. It then uses that setting's protocol for both calls: the
 * folder ID from the first call is the input of the second. AddBackupSource builds a source
 * through GenerateBackupSource. For a mapped network drive with no credentials given, it borrows
 * the ID and password from another saved source on the same physical path via
 * GetUncipheredNetworkDriveIdAndPassword. Nothing here writes the backup settings back to storage.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.Preference;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.Preference;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.Preference.CommonPreference.Models;
using MessagePack;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GalmeRen.UserControls.Preference.CommonPreference.Controllers
{
    /// <summary>
    /// バックアッププリファレンスコントローラ
    /// </summary>
    public class BackupPreferenceController
    {
        /// <summary>
        /// 共通インジェクションモデル
        /// </summary>
        private CommonInjectionModel injectionModel = null!;

        /// <summary>
        /// バックアップ先を更新する
        /// </summary>
        /// <param name="backupSetting">バックアップ設定モデル</param>
        /// <param name="injectionModel">共通インジェクションモデル</param>
        /// <param name="deviceName">デバイス名</param>
        public async Task UpdateBackupDestination(BackupSettingModel backupSetting, CommonInjectionModel injectionModel, string deviceName)
        {
            // Every exception is logged here and rethrown, so the caller still sees each failure.
            try
            {
                // 接続設定情報（暗号済）リポジトリ作成
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                // These defaults matter when loading fails: the catch blocks then add a new
                // account entry to this empty settings object and save it.
                var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                var connectSetting = new CipheredConnectSettingModel();

                try
                {
                    // 接続設定情報（暗号済）の読込
                    connectSetting = connectSettingRepository.LoadDefault();
                    // Finds the entry for the logged-in account; connectSetting itself is what the
                    // API calls below use for their protocol.
                    accountConnectSettingModel = connectSetting.FindByAccountId(injectionModel.AccountId);
                }
                catch (FileNotExistException ex)
                {
                    // ファイルがない場合はファイルを新規作成して保存する
                    LogSingleton.Instance.Error(ex);

                    // アカウント毎の接続先設定を新規作成し、リストに追加する
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    // Used when the settings file does not exist: an entry holding the ciphered
                    // account ID is added and the whole settings object is saved.
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(injectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);

                    // ファイルを保存する
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    // デシリアライズ例外の場合はファイルを削除して作り直す
                    LogSingleton.Instance.Error(ex);

                    // アカウント毎の接続先設定を新規作成し、リストに追加する
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    // Used when the file's contents cannot be deserialized: connectSetting is
                    // still the empty default, so saving writes a fresh settings object with only
                    // this account's entry.
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(injectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);

                    // ファイルを保存する
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    // Any other load failure propagates to the outer handler, which logs it and
                    // rethrows.
                    throw;
                }

                // バックアップ先を更新する
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // ユーザ情報デフォルトアップロード先フォルダ情報 取得
                    var repository = new DefaultUploadDestFolderRepository();
                    // Both calls go through the retry helper. This first one must finish first,
                    // because it sets BackupDestObjectId, which the second call looks up.
                    var response = await repository.GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel, new DefaultUploadDestFolderRequestModel
                    {
                        DeviceName = deviceName,
                        Type = API.Const.ServerUploadTargetRootFolderType.Backup
                    });

                    // APIから取得したIDを設定
                    backupSetting.BackupDestObjectId = response.FolderId;
                });

                // バックアップ先を更新する
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // オブジェクト詳細情報 取得
                    var repository = new FetchFileDetailRepository();
                    // Resolves the folder ID from the previous call into object details.
                    var responseModel = await repository.GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel, backupSetting.BackupDestObjectId);

                    // Stores the server-side path of the destination folder next to its ID.
                    backupSetting.BackupDestObjectPath = responseModel.ObjectInfo.FilePath;
                });
            }
            catch (ApiErrorException ex)
            {
                // ログ出力
                LogSingleton.Instance.Error(ex);
                throw;
            }
            catch (InvalidApiResponseException ex)
            {
                // ログ出力
                LogSingleton.Instance.Error(ex);
                throw;
            }
            catch (GalmeRenAppException ex)
            {
                // ログ出力
                LogSingleton.Instance.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                // ログ出力
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// バックアップ元情報を追加する
        /// </summary>
        /// <param name="backupSetting">バックアップ元情報を追加する先となるバックアップ設定モデル</param>
        /// <param name="autoBackupFolderPath">追加するバックアップ元</param>
        /// <param name="isEnableDirectlyUnderTheFolder">フォルダの直下のみ自動バックアップ対象とするか</param> 
        /// <param name="networkDriveID">ネットワークドライブのユーザーID</param>
        /// <param name="networkDrivePassword">ネットワークドライブ(ユーザーID用)のパスワード</param>
        /// <returns>true:保存済みバックアップ元と重複しないためバックアップ追加する, false:保存済みバックアップ元と重複しているためバックアップ追加しない</returns>
        /// <param name="dialogService">ダイアログサービス(ユーザへの通知に使用する)</param>
        public bool AddBackupSource(BackupSettingModel backupSetting, string autoBackupFolderPath, bool isEnableDirectlyUnderTheFolder, IDialogService dialogService, string? networkDriveID = null, string? networkDrivePassword = null)
        {
            // 重複チェック
            if (backupSetting.BackupSourceList.Any(x => x.BackupSourceFolderFullPath == Path.GetFullPath(autoBackupFolderPath)))
            {
                // The check compares the normalized new path by ordinal string equality against
                // stored paths. Those were normalized with Path.GetFullPath in
                // GenerateBackupSource, so the same folder given once as a relative path and once
                // as an absolute path still counts as a duplicate.
                return false;
            }
            else
            {
                // 新規バックアップ元を生成後、バックアップ設定に追加する。
                BackupSourceModel newBackupSource = GenerateBackupSource(autoBackupFolderPath, isEnableDirectlyUnderTheFolder, networkDriveID, networkDrivePassword);

                // ユーザがネットワークドライブIDとパスワードを明示せず、ネットワークドライブ物理パスが取得できた場合、同ネットワークドライブ物理パスを持つ保存済みバックアップ元からIDとパスワードを取得する
                if (!string.IsNullOrWhiteSpace(newBackupSource.NetworkDrivePhysicalPath) && string.IsNullOrWhiteSpace(networkDriveID) && string.IsNullOrWhiteSpace(networkDrivePassword))
                {
                    // 同ネットワークドライブ物理パスの別バックアップ元からIDとパスワードをコピーする
                    GetUncipheredNetworkDriveIdAndPassword(backupSetting.BackupSourceList, newBackupSource.NetworkDrivePhysicalPath, newBackupSource.BackupSourceFolderFullPath, out string id, out string password);

                    // バックアップ元にIDとパスワードを設定する
                    newBackupSource.SetLoginIdWithCipher(id);
                    // The borrowing runs only when the caller gave neither an ID nor a password.
                    // If no other source has both values, empty strings are stored.
                    newBackupSource.SetPasswordWithCipher(password);
                }

                // 別フォルダー名で追加する場合、真偽問わず、新規にbackupSourceModelを生成する
                backupSetting.BackupSourceList.Add(newBackupSource);

                // A new entry is appended even when another source on the same network drive
                // already exists.
                return true;
            }
        }

        /// <summary>
        /// 同じネットワークドライブ物理パスを持つ設定を取得する
        /// </summary>
        /// <param name="backupSourceList">バックアップ元一覧</param>
        /// <param name="networkDrivePhysicalPath">ネットワークドライブ物理パス一覧</param>
        /// <returns>同じネットワークドライブ物理パスを持つ設定</returns>
        public BackupSourceModel GetSamePhysicalPathNetworkDriveBackupSource(IList<BackupSourceModel> backupSourceList, string networkDrivePhysicalPath)
        {
            // Matches by exact string equality and returns null when no source has this physical
            // path.
            return backupSourceList
                    .Where(x => x.NetworkDrivePhysicalPath == networkDrivePhysicalPath)
                    .FirstOrDefault();
        }

        /// <summary>
        /// 同じネットワークドライブ物理パスを持つ設定から、非暗号化ステート付きID／パスワードを取得する
        /// </summary>
        /// <param name="backupSourceList">バックアップ元一覧</param>
        /// <param name="networkDrivePhysicalPath">ネットワークドライブ物理パス一覧</param>
        /// <param name="backupSourceFolderFullPath">自身のバックアップ元フォルダのフルパス</param>
        /// <param name="id">取得したID</param>
        /// <param name="password">取得したパスワード</param>
        public void GetUncipheredNetworkDriveIdAndPassword(IList<BackupSourceModel> backupSourceList, string networkDrivePhysicalPath, string backupSourceFolderFullPath, out string id, out string password)
        {
            LogSingleton.Instance.Debug("開始");
            // Both out values start empty, so every path through the method leaves them set.
            id = string.Empty;
            password = string.Empty;

            // 同じネットワークドライブ物理パスを持ち、自身のバックアップ元パスと異なる保存済みバックアップ元を探す
            List<BackupSourceModel> backupSources = backupSourceList.Where(x => x.NetworkDrivePhysicalPath == networkDrivePhysicalPath && x.BackupSourceFolderFullPath != backupSourceFolderFullPath).ToList();

            if (backupSources.Count > 0)
            {
                // id／passwordを持っているバックアップ元を検索
                BackupSourceModel? backupSource = backupSources?.FirstOrDefault(x => (x.UncipheredNetworkDriveId?.Length > 0) && (x.UncipheredNetworkDrivePassword?.Length > 0));
                if (backupSource != null)
                {
                    // 別バックアップ元が持つ非暗号化ステートのID／パスワードをコピーして返す
                    id = backupSource?.UncipheredNetworkDriveId!;
                    password = backupSource?.UncipheredNetworkDrivePassword!;

                    LogSingleton.Instance.Debug("他のバックアップ元からID／パスワードをコピーしました");
                }
            }
            else
            {
                LogSingleton.Instance.Debug("同じネットワークドライブ物理パスを持つ設定がない");
            }
        }

        /// <summary>
        /// バックアップソースモデルを生成
        /// </summary>
        /// <param name="autoBackupFolderPath">自動バックアップフォルダパス</param>
        /// <param name="isEnableDirectlyUnderTheFolder"> フォルダの直下のみ自動バックアップ対象とするか</param>
        /// <param name="networkDriveID">ネットワークドライブのユーザーID</param>
        /// <param name="networkDrivePassword">ネットワークドライブ(ユーザーID用)のパスワード</param> 
        /// <returns>バックアップソースモデル</returns>
        public BackupSourceModel GenerateBackupSource(string autoBackupFolderPath, bool isEnableDirectlyUnderTheFolder, string? networkDriveID = null, string? networkDrivePassword = null)
        {
            // ドライブレターの取得
            var driveLetter = new DirectoryInfo(autoBackupFolderPath).Root.ToString()?[..1];
            // Example: for "D:\data" the root is "D:\", so the letter is "D" and DriveInfo("d") is
            // checked. For a UNC path such as "\\server\share" the first character is "\", which
            // is not a letter, so driveInfo is null and no network drive handling applies.
            var driveInfo = !string.IsNullOrEmpty(driveLetter) && char.IsLetter(driveLetter[0]) ? new DriveInfo(driveLetter.ToLower()) : null;

            // The stored path is normalized with Path.GetFullPath, the same form AddBackupSource
            // compares against.
            var newBackupSource = new BackupSourceModel
            {
                BackupSourceFolderFullPath = Path.GetFullPath(autoBackupFolderPath),
                CreatedAt = DateTime.Now,
                IsNoAuthority = false,
                IsEnableDirectlyUnderTheFolder = isEnableDirectlyUnderTheFolder
            };

            // ネットワークドライブの場合
            if (driveInfo?.DriveType == DriveType.Network)
            {
                // Stored through the ciphering setters; the values may be null when the caller
                // supplied none.
                newBackupSource.SetLoginIdWithCipher(networkDriveID);
                newBackupSource.SetPasswordWithCipher(networkDrivePassword);

                // This physical path is the key that AddBackupSource and
                // GetUncipheredNetworkDriveIdAndPassword use to match sources on the same network
                // drive.
                newBackupSource.NetworkDrivePhysicalPath = NetworkDriveUtil.GetUniversalName($"{driveLetter}:\\");
            }

            // クライアント自動バックアップIDを生成(UUID)
            newBackupSource.GenerateClientAutoBackupId();

            return newBackupSource;
        }

        /// <summary>
        /// 自動バックアップ設定を更新する
        /// </summary> 
        /// <param name="backupSetting">バックアップ設定モデル</param>
        /// <param name="initialSetting">初期設定モデル</param>
        public void UpdateBackupTiming(BackupSettingModel backupSetting, BackupInitialSettingModel initialSetting)
        {
            // Copies the initial-setting choices into the backup settings model, field by field.
            backupSetting.AutoBackupTiming = initialSetting.AutoBackupTiming;

            // Copies indexes 0 to 6 one by one, so both week lists must hold at least seven
            // entries or indexing throws.
            backupSetting.IsEnableBackupTimingOnWeekList[0] = initialSetting.IsEnableBackupTimingOnWeekList[0];
            backupSetting.IsEnableBackupTimingOnWeekList[1] = initialSetting.IsEnableBackupTimingOnWeekList[1];
            backupSetting.IsEnableBackupTimingOnWeekList[2] = initialSetting.IsEnableBackupTimingOnWeekList[2];
            backupSetting.IsEnableBackupTimingOnWeekList[3] = initialSetting.IsEnableBackupTimingOnWeekList[3];
            backupSetting.IsEnableBackupTimingOnWeekList[4] = initialSetting.IsEnableBackupTimingOnWeekList[4];
            backupSetting.IsEnableBackupTimingOnWeekList[5] = initialSetting.IsEnableBackupTimingOnWeekList[5];
            backupSetting.IsEnableBackupTimingOnWeekList[6] = initialSetting.IsEnableBackupTimingOnWeekList[6];

            backupSetting.IsEnableBackupPause = initialSetting.IsEnableBackupPause;
            // The source fields are named Selected…, and each maps to the matching BackupTiming or
            // BackupPause field.
            backupSetting.BackupTimingTime = initialSetting.SelectedBackupTime;
            backupSetting.BackupPauseTimingStartTime = initialSetting.SelectedPauseStartTime;
            backupSetting.BackupPauseTimingEndTime = initialSetting.SelectedPauseEndTime;
        }
    }
}
