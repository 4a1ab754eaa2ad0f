/*
 * Drives the screen where the user picks a folder to back up automatically, either as a step of
 * the first-run wizard or as a modal that adds one more source. A folder comes from the picker or
 * from drag-and-drop and passes a chain of confirmation and error dialogs. It is then stored in
 * AutoBackupFolderPath, whose subscription detects network drives and tries stored credentials
 * over gRPC. Next and Add both run the same reachability and mount check first: Next forwards the
 * choices to the timing step, while Add checks the existing sources, asks for confirmation and
 * saves the extended settings. Settings are reread from the account's default file when needed and
 * recreated as defaults when missing or unreadable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.CommonPreference.Controllers;
using GalmeRen.UserControls.Preference.CommonPreference.Models;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels
{
    /// <summary>
    /// 自動バックアップ元設定画面のViewModel
    /// </summary>
    public class BackupSourcePreferenceViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// リージョンマネージャー
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// 共通インジェクションモデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// モーダルデリゲートモデル
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        /// <summary>
        /// ダイアログサービスモデル
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// アプリケーションのモード
        /// </summary>
        public ReactiveProperty<AppMode> AppMode => new ReactiveProperty<AppMode>(CoreConstFactory.Const.APP_MODE);

        /// <summary>
        /// 初期設定からの遷移かどうかを表すフラグ
        /// </summary>
        public ReactiveProperty<bool> IsInitialSetting { get; set; } = new();

        /// <summary>
        /// バックアップ元のフォルダに配置の有効フラグ
        /// </summary>
        public ReactiveProperty<bool> IsEnableDirectlyUnderTheFolder { get; set; } = new();

        /// <summary>
        /// バックアップ元のフォルダに配置の表示フラグ
        /// </summary>
        public ReactiveProperty<bool> ShouldShowDirectlyUnderTheFolder { get; set; } = new();

        /// <summary>
        /// ドラッグアンドドロップ有効設定
        /// </summary>
        public ReactiveProperty<bool> IsEnableDragAndDrop { get; set; } = new();

        /// <summary>
        /// 次へ/追加ボタン有効設定
        /// </summary>
        public ReactiveProperty<bool> IsEnabledNextAndAddButton { get; set; } = new();

        /// <summary>
        /// ネットワークドライブフラグ
        /// </summary>
        public ReactiveProperty<bool> IsNetworkDrive { get; set; } = new();

        /// <summary>
        /// 次へボタンクリック
        /// </summary>
        public ReactiveCommand OnClickNextButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 追加ボタンクリック
        /// </summary>
        public ReactiveCommand OnClickAddButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 戻るボタンクリック
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// フォルダの選択ボタンをクリック
        /// </summary>
        public ReactiveCommand OnClickFolderChooseButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ドロップ
        /// </summary>
        public ReactiveCommand<(object, EventArgs)> DropCommand { get; } = new();

        /// <summary>
        /// 自動バックアップ対象フォルダ
        /// </summary>
        public ReactiveProperty<string> AutoBackupFolderPath { get; set; } = new();

        /// <summary>
        /// ネットワークドライブのID（暗号化前）
        /// </summary>
        public ReactiveProperty<string> Id { get; set; } = new();

        /// <summary>
        /// ネットワークドライブのパスワード（暗号化前）
        /// </summary>
        public ReactiveProperty<string> Password { get; set; } = new();

        /// <summary>
        /// 物理パスが同一のネットワークドライブ設定のフラグ
        /// </summary>
        public ReactiveProperty<bool> IsSetSamePhysicalPathNetworkDrive { get; } = new();

        /// <summary>
        /// ネットワークドライブの認証情報の入力エリア表示フラグ
        /// </summary>
        public ReactiveProperty<bool> ShouldShowInputArea { get; } = new();

        /// <summary>
        /// ネットワークドライブに接続中のアクセスログの表示フラグ
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleNdAccessState { get; } = new();

        /// <summary>
        /// バックアップ設定画面のモデル
        /// </summary>
        private readonly BackupInitialSettingModel _model = new();

        /// <summary>
        /// ネットワークドライブのフォルダまたはディレクトリに接続に失敗した場合、処理が終了するのを防止するために前回分を保存しておく
        /// </summary>
        private BackupSourceModel? _prevNetworkFolder = null;

        /// <summary>
        /// バックアップ先の名前
        /// </summary>
        private string? _backupDestFolderName = null;

        /// <summary>
        /// ログを強制的に出力するフラグ
        /// </summary>
        private bool _isForcedOutputLog = true;

        /// <summary>
        /// Wires each command and reactive property to its handler. ReactiveProperty by default
        /// pushes its current value on subscribe, so the path and input-area handlers also run once
        /// here with the initial null and false.
        /// </summary>
        public BackupSourcePreferenceViewModel()
        {
            OnClickNextButtonCommand.Subscribe(_ => _OnClickNextButtonAction());
            OnClickAddButtonCommand.Subscribe(_ => _OnClickAddButtonAction());
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
            OnClickFolderChooseButtonCommand.Subscribe(_ => _OnClickFolderChooseButtonAction());
            // Every change of the path reclassifies the drive and refreshes the credential state,
            // whether it comes from the picker, a drop or the reset in OnNavigatedTo. The handler
            // is async void, so its network probe can finish after the setter has returned.
            AutoBackupFolderPath.Subscribe(x => _ModifyAutoBackupFolderPath(x));
            ShouldShowInputArea.Subscribe(x =>
            {
                // Hiding the credential area discards whatever was typed, so Next and Add then
                // pass null credentials.
                if (!x)
                {
                    Id.Value = null;
                    Password.Value = null;
                }
            });
            // Only the first dropped entry is considered. A plain file is ignored without a
            // dialog, while a directory goes through the same validation as the folder picker.
            DropCommand.Subscribe(x =>
            {
                var args = x.Item2 as DragEventArgs;
                var data = (args!.Data as DataObject)!;

                if (data.GetFileDropList().Cast<string>().ToList() is List<string> list && list.Count > 0)
                {
                    try
                    {
                        // Shows the inaccessible-drive dialog itself, so an unreachable drive
                        // stops here before its attributes are read.
                        if (!_IsValidDrive(list[0]))
                        {
                            return;
                        }

                        if (File.GetAttributes(list[0]).HasFlag(FileAttributes.Directory))
                        {
                            _SetAutoBackupFolderPath(list[0]);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A path that vanished between the drop and the attribute read, or any
                        // other failure in this block, is only logged and no dialog is shown.
                        LogSingleton.Instance.Error(ex);
                    }
                }
            });
        }

        /// <summary>
        /// 戻るボタンクリックの動作
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            // In the wizard, Back returns to the destination step and re-sends only the wizard
            // flag. In modal use it closes the dialog with false and saves nothing.
            if (IsInitialSetting.Value)
            {
                var param = new NavigationParameters();
                param.Add("IsInitialSetting", IsInitialSetting.Value);

                RegionManager.RequestNavigate("ContentRegion", "BackupDestinationPreferenceView", param);
            }
            else
            {
                ModalDelegateModel.ModalDelegate(false);
            }
        }

        /// <summary>
        /// 次へボタンクリックの動作
        /// </summary>
        private async void _OnClickNextButtonAction()
        {
            // Next uses the same drive check as Add. Outside the wizard a successful check does
            // nothing further.
            if (!await _IsConnectableNetworkDrive())
            {
                return;
            }

            // 初期設定からの遷移の場合
            if (IsInitialSetting.Value)
            {
                var param = new NavigationParameters();
                param.Add("BackupDestFolderName", _backupDestFolderName);
                param.Add("AutoBackupFolderPath", AutoBackupFolderPath.Value);
                param.Add("IsEnableDirectlyUnderTheFolder", IsEnableDirectlyUnderTheFolder.Value);
                param.Add("IsInitialSetting", IsInitialSetting.Value);
                param.Add("Id", Id.Value);
                param.Add("Password", Password.Value);

                // Credentials are forwarded as they stand, which is null when the input area was
                // hidden.
                RegionManager.RequestNavigate("ContentRegion", "BackupTimingPreferenceView", param);
            }
        }

        /// <summary>
        /// 追加ボタンクリックの動作
        /// </summary>
        private async void _OnClickAddButtonAction()
        {
            // バックアップが走っていたら追加は行わない
            if (!AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
            {
                // When the helper returns false, the modal is closed with false and no source is
                // added. This method shows no further dialog in that case.
                ModalDelegateModel.ModalDelegate(false);
                return;
            }

            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var messageDialogController = new MessageDialogController(InjectionModel);
            // Settings are loaded fresh for this click, so the status checks and the add operation
            // work on the file as it is now.
            var backupSettingModel = _GetBackupSetting();

            // 自動バックアップ可能か調べる
            var tasks = new List<Task<EachAutoBackupStatusCode>>();
            foreach (var backupSource in backupSettingModel.BackupSourceList)
            {
                // Every status check is started before any is awaited, so they run concurrently
                // and WhenAll returns their results in list order. With no existing sources the
                // result array is empty and All returns true.
                tasks.Add(backupSource.GetAutoBackupStatusCode());
            }
            var results = await Task.WhenAll(tasks);

            // 全ての自動バックアップの状態が正常な場合のみ追加可能
            if (results.All(x => x == EachAutoBackupStatusCode.None))
            {
                //ドライブからリネーム、移動しているかをチェック
                if (!await _IsConnectableNetworkDrive()) return;

                // 追加の確認ダイアログを表示
                var result = messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROB0110_090004__バックアップ設定確認__バックアップ対象フォルダの追加);
                // Only an explicit Yes proceeds; any other button result leaves the settings file
                // unchanged.
                if (result == ButtonResult.Yes)
                {
                    try
                    {
                        var controller = new BackupPreferenceController();
                        // 自動バックアップ条件に追加
                        var addresult = controller.AddBackupSource(backupSettingModel, AutoBackupFolderPath.Value, IsEnableDirectlyUnderTheFolder.Value, DialogService, Id.Value, Password.Value);

                        // The file is written and the modal closed only when AddBackupSource
                        // reports success. On false, the modal stays open and nothing is saved.
                        if(addresult)
                        {
                            backupSettingRepository.SaveDefault(backupSettingModel, InjectionModel.AccountId);
                            ModalDelegateModel.ModalDelegate(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from adding or saving is logged and reported as a write
                        // failure, and the modal stays open.
                        LogSingleton.Instance.Error(ex);

                        // バックアップ条件の追加に失敗したら失敗ダイアログを表示
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                    }
                }
            }
            else
            {
                // 1つでもバックアップ不可の自動バックアップがあったら追加できない旨を表示
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
            }
        }

        /// <summary>
        /// ネットワークドライブが接続可能かをチェック
        /// </summary>
        private async Task<bool> _IsConnectableNetworkDrive()
        {
            // Returns true at once for any reachable drive type other than network. A network
            // drive also needs a resolvable UNC name and, unless a stored configuration for the
            // same physical path has already been verified, a successful gRPC mount check within
            // three attempts. Each failure path shows its own dialog and returns false.
            var messageDialogController = new MessageDialogController(InjectionModel);

            try
            {
                // The drive letter is the first character of the root, e.g. D:\data\docs has root
                // D:\ and gives letter D. A null or empty path throws here and lands in the catch
                // below.
                var driveLetter = new DirectoryInfo(AutoBackupFolderPath.Value).Root.ToString()[..1];
                var driveInfo = new DriveInfo(driveLetter.ToLower());

                var driveType = driveInfo.DriveType;

                //ネットワークドライブ以外はそのまま終わり
                switch (driveType)
                {
                    // NoRootDirectory (a letter with no volume behind it) and Unknown are both
                    // treated as an inaccessible drive.
                    case DriveType.NoRootDirectory:
                    case DriveType.Unknown:
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                        return false;
                    case DriveType.Network:
                        //ネットワークドライブならパスの判定が必要
                        if (string.IsNullOrEmpty(NetworkDriveUtil.GetUniversalName(driveLetter + ":\\")))
                        {
                            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090054__ネットワークドライブ接続__ドライブのUNCパス名が取得できない);
                            return false;
                        }
                        break;
                    // Fixed, removable, optical and RAM drives return here and skip the credential
                    // and mount logic below.
                    default:
                        return true;
                };
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                return false;
            }

            // The probed source is the one kept from an earlier failed attempt, if any, otherwise
            // one built from the current inputs. So a retry after a failed mount check probes the
            // same drive and physical path. The kept source is cleared when a new folder is
            // accepted or a check succeeds.
            var controller = new BackupPreferenceController();

            // 自分以外にネットワークドライブに設定がある場合はcaptionとして渡すための処理
            var backupSource = _prevNetworkFolder ?? controller.GenerateBackupSource(AutoBackupFolderPath.Value, IsEnableDirectlyUnderTheFolder.Value, Id.Value, Password.Value);

            // A true flag means _ModifyAutoBackupFolderPath already mounted this physical path
            // with the stored credentials, so the probe is skipped and true is returned.
            if (!IsSetSamePhysicalPathNetworkDrive.Value)
            {
                // The access indicator is shown and the buttons disabled while probing. The
                // finally below re-enables the buttons on every exit from this block, including
                // the false return.
                IsVisibleNdAccessState.Value = true;
                IsEnabledNextAndAddButton.Value = false;
                try
                {
                    var id = Id.Value;
                    var password = Password.Value;

                    // いずれかが入力されていない、もしくは両方が入力されていないかつ同一の物理パスのネットワークドライブの設定があったら、そこから情報を取得する
                    if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(Password.Value))
                    {
                        // Credentials are taken from an existing source on the same physical path
                        // only when both fields are empty. If either field is filled, the typed
                        // values are used as they are.
                        var setting = _GetBackupSetting();
                        controller.GetUncipheredNetworkDriveIdAndPassword(setting.BackupSourceList, backupSource.NetworkDrivePhysicalPath, backupSource.BackupSourceFolderFullPath, out id, out password);
                    }

                    // The request takes the drive letter and physical path from the probed source,
                    // not from the current inputs, and never carries null: missing credentials
                    // become empty strings.
                    var grpcClient = GrpcClientSingleton.Instance.Client;
                    NetworkDriveRequest request = new()
                    {
                        DriveLetter = backupSource.NetworkDriveDriveLetter,
                        NetworkDrivePhysicalPath = backupSource.NetworkDrivePhysicalPath,
                        Id = id == null ? string.Empty : id,
                        Password = password == null ? string.Empty : password,
                    };

                    var maxTryCount = 3;
                    bool resultFlg = false;

                    // Up to three attempts; the loop ends after the first successful response. An
                    // unsuccessful response or a logged exception moves on to the next try, e.g.
                    // fail, throw, succeed yields true on the third attempt.
                    for (int tryCount = 1; tryCount <= maxTryCount && !resultFlg; tryCount++)
                    {
                        try
                        {
                            //ネットワークドライブのマウントチェック
                            var response = await grpcClient!.CheckNetworkDrveMountableAsync(request);
                            if (response.IsSuccess)
                            {
                                resultFlg = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                        }
                    }

                    IsVisibleNdAccessState.Value = false;
                    if (!resultFlg)
                    {
                        // Keeping the failed source makes the next click reuse the same drive and
                        // physical path instead of building a new source.
                        _prevNetworkFolder = backupSource;
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090050__ネットワークドライブのユーザ名またはパスワードが間違えている場合);
                        return false;
                    }
                }
                finally
                {
                    IsEnabledNextAndAddButton.Value = true;
                }
            }

            // Success clears the kept source, so later checks start from the current inputs.
            _prevNetworkFolder = null;

            return true;
        }

        /// <summary>
        /// 自動バックアップ対象フォルダの変更操作
        /// </summary>
        private async void _ModifyAutoBackupFolderPath(string value)
        {
            // Copies the path into _model first, then derives IsNetworkDrive,
            // IsSetSamePhysicalPathNetworkDrive and ShouldShowInputArea. A blank path only clears
            // IsNetworkDrive and leaves the other two flags as they were.
            _model.AutoBackupFolderPath = value;

            if (string.IsNullOrWhiteSpace(value))
            {
                IsNetworkDrive.Value = false;
            }
            else
            {
                // ネットワークドライブかをネットワークドライブのドライブレターを取得して調べる
                var driveLetter = new DirectoryInfo(value).Root.ToString()[..1];
                // As in the Next check, only the first character of the root is used. Nothing here
                // is caught by this method, so an exception from a path DriveInfo rejects leaves
                // the handler.
                var driveInfo = new DriveInfo(driveLetter.ToLower());
                IsNetworkDrive.Value = driveInfo.DriveType == DriveType.Network;

                if (IsNetworkDrive.Value)
                {
                    var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    var backupSettingModel = new BackupSettingModel();

                    // 既に同一の物理パスのネットワークドライブの設定があったらIDとパスワードの入力プロパティに表示
                    try
                    {
                        // A missing file or one that fails to deserialize is replaced by an empty
                        // default and reloaded. Any other repository failure is logged by the
                        // outer catch and rethrown.
                        try
                        {
                            backupSettingModel = backupSettingRepository.LoadDefault(InjectionModel.AccountId);
                        }
                        catch (FileNotExistException ex)
                        {
                            LogSingleton.Instance.Error(ex);

                            // ファイルがなければ新規作成する
                            backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                            backupSettingModel = backupSettingRepository.LoadDefault(InjectionModel.AccountId);
                        }
                        catch (MessagePack.MessagePackSerializationException ex)
                        {
                            LogSingleton.Instance.Error(ex);

                            // インスタンス生成に失敗したなら新規作成する
                            backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                            backupSettingModel = backupSettingRepository.LoadDefault(InjectionModel.AccountId);
                        }
                        catch
                        {
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        throw;
                    }

                    // The UNC name of the mapped drive identifies the physical share. An existing
                    // source with the same value is looked up so its stored credentials can be
                    // tried without asking the user.
                    var networkDrivePhysicalPath = NetworkDriveUtil.GetUniversalName(driveLetter + ":\\");
                    var controller = new BackupPreferenceController();
                    var backupSource = controller.GetSamePhysicalPathNetworkDriveBackupSource(backupSettingModel.BackupSourceList, networkDrivePhysicalPath);
                    if (backupSource != null)
                    {
                        // Each unsuccessful response sets the flag false and tries again. A thrown
                        // call is logged and leaves the flag as it was. The first success sets the
                        // flag true and ends the loop.
                        var grpcClient = GrpcClientSingleton.Instance.Client;
                        NetworkDriveRequest request = new()
                        {
                            DriveLetter = driveLetter,
                            NetworkDrivePhysicalPath = networkDrivePhysicalPath,
                            Id = backupSource.UncipheredNetworkDriveId == null ? string.Empty : backupSource.UncipheredNetworkDriveId,
                            Password = backupSource.UncipheredNetworkDrivePassword == null ? string.Empty : backupSource.UncipheredNetworkDrivePassword,
                        };

                        var maxTryCount = 3;
                        bool resultFlg = false;

                        for (int tryCount = 1; tryCount <= maxTryCount && !resultFlg; tryCount++)
                        {
                            try
                            {
                                //ネットワークドライブのマウントチェック
                                var response = await grpcClient!.CheckNetworkDrveMountableAsync(request);
                                if (response.IsSuccess)
                                {
                                    IsSetSamePhysicalPathNetworkDrive.Value = true;
                                    resultFlg = true;
                                }
                                else
                                {
                                    IsSetSamePhysicalPathNetworkDrive.Value = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogSingleton.Instance.Error(ex);
                            }
                        }
                    }
                    else
                    {
                        // No stored source for this share means the credentials must be typed, so
                        // the input area is shown below.
                        IsSetSamePhysicalPathNetworkDrive.Value = false;
                    }

                    // IDとパスワードを入力するかどうかのキーと入力プロパティを同一の物理パスのネットワークドライブの設定がある・ないに合わせてVisibleを変更
                    ShouldShowInputArea.Value = !IsSetSamePhysicalPathNetworkDrive.Value;
                }
                else
                {
                    // A non-network drive needs no credentials, so both flags are cleared. Hiding
                    // the input area also nulls Id and Password through the constructor's
                    // subscription.
                    IsSetSamePhysicalPathNetworkDrive.Value = false;
                    ShouldShowInputArea.Value = false;
                }
            }
        }

        /// <summary>
        /// フォルダ選択ボタンの選択時の処理
        /// </summary>
        private void _OnClickFolderChooseButtonAction()
        {
            // The dialog opens in folder mode. Cancelling leaves the current path and flags
            // unchanged.
            var hFolderSelectDialog = new CommonOpenFileDialog("フォルダーの選択");
            hFolderSelectDialog.IsFolderPicker = true;

            if (hFolderSelectDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // GetFullPath turns the picked folder into an absolute, normalized string before
                // the string comparisons with stored sources and special folders.
                var filePath = Path.GetFullPath(hFolderSelectDialog.FileName);

                _SetAutoBackupFolderPath(filePath);
            }
        }

        /// <summary>
        /// 自動バックアップ対象フォルダのパスを設定
        /// </summary>
        private void _SetAutoBackupFolderPath(string filePath)
        {
            // The stored source paths are read once here and reused by both duplicate checks in
            // the chain below.
            var backupSourceList = _GetBackupSourceList();

            // バリデーションチェック
            if (!(_ValidateFilePath(filePath, _IsPathTooLong, MessagesForUsers.E_PROB0110_090004__バックアップ設定失敗__ファイル指定失敗_パス長超過)
            && _ValidateFilePath(filePath, _IsUserFolder, MessagesForUsers.W_PROB0110_090001__バックアップ設定確認__ファイル指定確認)
            && _ValidateFilePath(filePath, _IsDrive, MessagesForUsers.W_PROB0110_090002__バックアップ設定確認__指定フォルダにドライブが含まれる)
            && _ValidateFilePath(filePath, _IsProgramFilesFolder, MessagesForUsers.W_PROB0110_090003__バックアップ設定確認__指定フォルダにプログラムが含まれる)
            && _ValidateFilePath(filePath, _HasInvalidPathChars, MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列)
            && _ValidateFilePath(filePath, _IsStartFromPeriod, MessagesForUsers.E_PROB0100_090002__バックアップ設定失敗__ファイル指定失敗_先頭ピリオド)
            && _ValidateFilePath(filePath, x => _IsAddedParentFolder(x, backupSourceList), MessagesForUsers.E_PROB0110_090001__バックアップ設定失敗__ファイル指定失敗_指定フォルダの重複)
            && _ValidateFilePath(filePath, x => _IsAddedThisFolder(x, backupSourceList), MessagesForUsers.E_PROB0110_090002__バックアップ設定失敗__ファイル指定失敗_バックアップ設定済)
            && _ValidateFilePath(filePath, _IsUncPath, MessagesForUsers.E_PROB0110_090003__バックアップ設定失敗__ネットワークドライブの割り当て設定なし)
            && _ValidateFilePath(filePath, _IsInvalidFolderName, MessagesForUsers.E_PROB0100_090005__バックアップ元設定__フォルダ名不正))
            || !_IsValidDrive(filePath)
            || !_IsValidUNC(filePath))
            {
                // Reached when any check rejects. The _ValidateFilePath calls run left to right
                // and stop at the first rejection. _IsValidDrive and _IsValidUNC run only after
                // all of them pass, each showing its own error dialog. Nothing is changed, so the
                // previous path stays selected.
                return;
            }

            // Setting the path triggers _ModifyAutoBackupFolderPath through its subscription, and
            // the buttons are enabled at once, possibly while that handler's probe is still
            // running.
            this.AutoBackupFolderPath.Value = filePath;
            this.IsEnableDragAndDrop.Value = true;
            this.IsEnabledNextAndAddButton.Value = true;
            // A newly accepted folder discards any source kept from a failed mount check on the
            // previous one.
            _prevNetworkFolder = null;
        }

        /// <summary>
        /// 自動バックアップ設定を取得
        /// </summary>
        private IEnumerable<string> _GetBackupSourceList()
        {
            var setting = _GetBackupSetting();
            // The projection is deferred, so each Any in the duplicate checks walks the already
            // loaded list again without rereading the file.
            return setting.BackupSourceList.Select(x => x.BackupSourceFolderFullPath);
        }

        /// <summary>
        /// バリデーションチェック
        /// </summary>
        private bool _ValidateFilePath(string filePath, Func<string, bool> condition, MessagesForUsers message)
        {
            // Returns true when the condition does not hold. When it holds, the message is shown,
            // and the path passes only if the message has Yes/No buttons and the user picks Yes.
            // Any other button type always rejects.
            if (condition(filePath))
            {
                var messageDialogController = new MessageDialogController(InjectionModel);
                var result = messageDialogController.ShowDialogAndWriteLog(DialogService, message);
                return message.ButtonType() == DialogButtonType.YesNo && result == ButtonResult.Yes;
            }
            return true;
        }

        /// <summary>
        /// パスが長すぎるか
        /// </summary>
        private bool _IsPathTooLong(string filePath)
        {
            // Only a path strictly longer than MAX_PATH_LENGTH is rejected; a path of exactly that
            // length passes.
            return filePath.Length > CoreConstFactory.Const.MAX_PATH_LENGTH;
        }

        /// <summary>
        /// ユーザーフォルダ以下か
        /// </summary>
        private bool _IsUserFolder(string filePath)
        {
            // A case-sensitive string prefix test against the profile path, so the profile folder
            // itself also matches.
            return filePath.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        }

        /// <summary>
        /// ドライブ直下のパスか
        /// </summary>
        private bool _IsDrive(string filePath)
        {
            // True only for a root itself: D:\ equals its own root, while D:\data has root D:\ and
            // is not a drive.
            return filePath == Path.GetPathRoot(filePath);
        }

        /// <summary>
        /// C:\Program Files以下のパスか
        /// </summary>
        private bool _IsProgramFilesFolder(string filePath)
        {
            // Both the native and the x86 Program Files folders are checked by string prefix.
            return filePath.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles))
                || filePath.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86));
        }

        /// <summary>
        /// フォルダ名に使用できない文字が含まれているかを調べる
        /// </summary>
        private bool _HasInvalidPathChars(string filePath)
        {
            // ドライブの場合にフォルダ名がそのものを渡されてしまいnullになるため
            if (_IsDrive(filePath))
            {
                // For a root, DirectoryInfo.Name is the root itself, e.g. D:\, whose colon and
                // backslash would otherwise count as invalid characters.
                return false;
            }

            // ドライブでない場合はファイルパスを切り分けて末尾(=フォルダ名)を渡す
            // 例: D:\test->testを渡される
            var folderName = new DirectoryInfo(filePath).Name;
            // Only the last segment is checked against the separators and the characters Windows
            // forbids in file names, so a name such as a?b is rejected.
            return "\\/:*?\"<>|".Any(x => folderName.Contains(x));
        }

        /// <summary>
        /// バックアップ対象のフォルダが.から始まっているかを調べる
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool _IsStartFromPeriod(string filePath)
        {
            // Only the last segment is examined: D:\work\.cache is rejected, but D:\.cache\work is
            // not.
            var folderName = new DirectoryInfo(filePath).Name;
            return folderName.StartsWith(".");
        }


        /// <summary>
        /// 既に親フォルダを追加済みか
        /// </summary>
        private bool _IsAddedParentFolder(string filePath, IEnumerable<string> backupSourceList)
        {
            // Every ancestor is compared. The comparison is exact and case-sensitive, with no
            // trailing-separator normalization.
            var parent = Path.GetDirectoryName(filePath);
            // Walks every ancestor up to the root, e.g. D:\a\b\c checks D:\a\b, D:\a and D:\.
            // GetDirectoryName of a root returns null and ends the loop.
            while (parent != null)
            {
                if (backupSourceList.Any(x => x == parent))
                {
                    return true;
                }
                parent = Path.GetDirectoryName(parent);
            }
            return false;
        }

        /// <summary>
        /// 既に同一のフォルダを追加済みか
        /// </summary>
        private bool _IsAddedThisFolder(string filePath, IEnumerable<string> backupSourceList)
        {
            // Plain ordinal string equality against each stored path.
            return backupSourceList.Any(x => filePath == x);
        }

        /// <summary>
        /// UNCパスか
        /// </summary>
        private bool _IsUncPath(string filePath)
        {
            // Matches paths that begin with two backslashes, such as a share picked by its network
            // name instead of a mapped letter.
            return filePath.StartsWith("\\\\");
        }

        /// <summary>
        /// ドライブが存在しているか（ネットワークドライブ含む）
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool _IsValidDrive(string filePath)
        {
            // Only NoRootDirectory and Unknown are rejected; every other drive type passes,
            // network included. An exception while reading the drive is treated as an inaccessible
            // drive and shows the same dialog.
            var messageDialogController = new MessageDialogController(InjectionModel);

            try
            {
                var driveLetter = new DirectoryInfo(filePath).Root.ToString()[..1];
                var driveInfo = new DriveInfo(driveLetter.ToLower());

                var driveType = driveInfo.DriveType;

                switch (driveType)
                {
                    case DriveType.NoRootDirectory:
                    case DriveType.Unknown:
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                        return false;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                return false;
            }

            return true;
        }


        /// <summary>
        /// UNCパスが問題ないかを調べる
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool _IsValidUNC(string filePath)
        {
            // Non-network drives pass unchecked. A mapped network drive passes only if
            // NetworkDriveUtil resolves a non-empty UNC name for its root. Unlike _IsValidDrive,
            // an exception here is logged and returns false without a dialog.
            var messageDialogController = new MessageDialogController(InjectionModel);

            try
            {
                var driveLetter = new DirectoryInfo(filePath).Root.ToString()[..1];
                var driveInfo = new DriveInfo(driveLetter.ToLower());

                var driveType = driveInfo.DriveType;

                //ネットワークドライブ以外はスルー
                switch (driveType)
                {
                    case DriveType.Network:
                        if (string.IsNullOrEmpty(NetworkDriveUtil.GetUniversalName(driveLetter + ":\\")))
                        {
                            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090054__ネットワークドライブ接続__ドライブのUNCパス名が取得できない);
                            return false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// アプリケーションに存在してないフォルダ名ではないか
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool _IsInvalidFolderName(string filePath)
        {
            // Compares only the last segment, exactly, against the two listed names; a parent
            // folder with one of those names does not match.
            var invalidFolderNameList = new string[] { "管理者フォルダ", "利用者フォルダ" };
            var folderName = new DirectoryInfo(filePath).Name;
            return invalidFolderNameList.Any(x => folderName == x);
        }

        /// <summary>
        /// Disposing the commands and reactive properties ends the subscriptions set up in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            OnClickNextButtonCommand.Dispose();
            OnClickAddButtonCommand.Dispose();
            OnClickBackButtonCommand.Dispose();
            OnClickFolderChooseButtonCommand.Dispose();
            DropCommand.Dispose();
            AutoBackupFolderPath.Dispose();
            IsEnableDragAndDrop.Dispose();
            IsEnabledNextAndAddButton.Dispose();
            ShouldShowDirectlyUnderTheFolder.Dispose();
            IsNetworkDrive.Dispose();
            Id.Dispose();
            Password.Dispose();
            IsSetSamePhysicalPathNetworkDrive.Dispose();
            ShouldShowInputArea.Dispose();
            IsVisibleNdAccessState.Dispose();
        }

        #region INavigationAware

        /// <summary>
        /// Runs on every arrival at this view. Outside the wizard the form is reset to empty, and
        /// resetting the path reruns the drive handler. In the wizard the values already held are
        /// kept.
        /// </summary>
        void INavigationAware.OnNavigatedTo(NavigationContext navigationContext)
        {
            _backupDestFolderName = navigationContext.Parameters["BackupDestFolderName"] as string;
            // A missing or non-bool parameter counts as not being in the wizard.
            IsInitialSetting.Value = (navigationContext.Parameters["IsInitialSetting"] as bool?) ?? false;

            _isForcedOutputLog = IsInitialSetting.Value;

            // 初期設定からの遷移ではない場合
            if (!IsInitialSetting.Value)
            {
                IsEnableDragAndDrop.Value = false;
                IsEnabledNextAndAddButton.Value = false;
                IsEnableDirectlyUnderTheFolder.Value = false;
                AutoBackupFolderPath.Value = string.Empty;
                IsNetworkDrive.Value = false;
                IsSetSamePhysicalPathNetworkDrive.Value = false;
                ShouldShowInputArea.Value = false;
                Id.Value = string.Empty;
                Password.Value = string.Empty;
            }

            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSettingModel = new BackupSettingModel();

            var messageDialogController = new MessageDialogController(InjectionModel);

            try
            {
                try
                {
                    // Copy fills the local model from the file. If loading fails with one of the
                    // two handled exceptions, the model stays as constructed, and the option flag
                    // below takes its default.
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);

                    // バックアップ設定が見つからない旨のダイアログを表示
                    if (!IsInitialSetting.Value)
                    {
                        // The dialog is shown only outside the wizard; the empty file is written
                        // in both cases.
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    }

                    // ファイルがなければ新規作成する
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    // An unreadable file always shows the dialog and is then overwritten with an
                    // empty default.
                    LogSingleton.Instance.Error(ex);

                    // オブジェクトの形式が古かった旨のエラーダイアログを表示
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);

                    // ファイルがなければ新規作成する
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // The visibility of the directly-under-the-folder option follows IsConvertedOldTool
            // from the loaded settings.
            ShouldShowDirectlyUnderTheFolder.Value = backupSettingModel.IsConvertedOldTool;
        }

        /// <summary>
        /// Always true, so Prism reuses this instance on navigation, and OnNavigatedTo resets or
        /// keeps its state.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// バックアップの設定を取得
        /// </summary>
        private BackupSettingModel _GetBackupSetting()
        {
            // Returns a new model filled from the account's default file. A missing or
            // undeserializable file is replaced by a default and reloaded. Any other failure,
            // including one during that recovery, is logged once by the outer catch and rethrown.
            try
            {
                var setting = new BackupSettingModel();
                var repository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                try
                {
                    setting.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);

                    // ファイルがなければ新規作成する
                    repository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    setting.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);

                    // インスタンス生成に失敗したなら新規作成する
                    repository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    setting.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch
                {
                    throw;
                }

                return setting;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }
        #endregion
    }
}
