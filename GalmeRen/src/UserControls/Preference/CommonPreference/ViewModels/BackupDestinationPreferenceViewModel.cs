/*
 * Backs the screen where the user names the automatic-backup destination folder, both during
 * initial setup and when editing the setting later. OnNavigatedTo reads the IsInitialSetting
 * parameter first, and that flag decides what the Next and Back buttons do. On entry the name is
 * filled with the machine name, or in edit mode with the stored destination's file name fetched
 * from the API. Every change to BackupDestFolderName is copied into _model and decides whether the
 * save/next button is enabled. Save validates the name, checks security-folder access, reloads the
 * backup settings and writes the new destination only if no backup source is currently
 * auto-backing up. Skip writes an initialized default settings file and jumps to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalmeRen.API.Models;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Models;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels;

/// <summary>
/// 自動バックアップ先指定画面のViewModel
/// </summary>
public class BackupDestinationPreferenceViewModel : BindableBase, IDisposable, INavigationAware
{
    // ビジネスロジック
    private Models.BackupInitialSettingModel _model = new Models.BackupInitialSettingModel();

    // バックアップ先フォルダ名
    public ReactiveProperty<string> BackupDestFolderName { get; set; } = new ReactiveProperty<string>();

    // 自動バックアップ元指定画面への切り替え通知プロパティー
    public ReactiveProperty<bool> IsInitialSetting { get; } = new ReactiveProperty<bool>();

    // 保存・次へボタンの有効無効プロパティー
    public ReactiveProperty<bool> IsEnabledNextButtton { get; } = new ReactiveProperty<bool>();

    // モーダルウィンドウを表示するのに必要なプロパティ
    [Dependency] public IRegionManager RegionManager { get; set; }
    /// <summary>
    /// Filled by Unity property injection after the constructor has run, so the constructor only
    /// wires subscriptions and every use of these members happens later, from commands or
    /// navigation callbacks.
    /// </summary>
    [Dependency] public CommonInjectionModel InjectionModel { get; set; }
    [Dependency] public ModalDelegateModel ModalDelegateModel { get; set; }
    [Dependency] public IDialogService DialogService { get; set; }

    // 各種コマンド群
    public ReactiveCommand OnClickNextButtonCommand { get; } = new ReactiveCommand();
    /// <summary>
    /// Bound to the view's buttons; each command is subscribed once in the constructor and disposed
    /// in Dispose.
    /// </summary>
    public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnClickSkipButtonCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnClickSaveButtonCommand { get; } = new ReactiveCommand();

    // 初期設定の場合はtrue
    private bool _isForcedOutputLog = true;

    /// <summary>
    /// バックアップ先指定画面のViewModelの初期化メソッド
    /// </summary>
    public BackupDestinationPreferenceViewModel()
    {
        // ボタンのイベント
        this.OnClickNextButtonCommand.Subscribe(_ => _OnClickNextButtonAction());
        // Each subscription runs its handler on the UI event; the save handler is async void, so a
        // second click can arrive mid-save, which is why handlers disable the button first.
        this.OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
        this.OnClickSaveButtonCommand.Subscribe(_ => _OnClickSaveButtonAction());
        // 入力中のイベント
        this.BackupDestFolderName.Subscribe(x => this._ModifyBackupDestFolderName(x));
        // The folder-name subscription above also runs once at subscribe time with the initial
        // null value, so the button starts disabled.
        this.OnClickSkipButtonCommand.Subscribe(_ => _OnClickSkipButtonAction());
    }

    /// <summary>
    /// バックアップ先指定フォルダ名の表示内容変更時の挙動
    /// </summary>
    /// <param name="value"></param>
    private void _ModifyBackupDestFolderName(string value)
    {
        // 入力値をモデルクラスにも設定
        this._model.BackupDestFolderName = value;
        // ボタンは入力値が空欄でなければ有効とする
        this.IsEnabledNextButtton.Value = !System.String.IsNullOrWhiteSpace(value);
    }

    /// <summary>
    /// 次へボタンの処理
    /// </summary>
    private void _OnClickNextButtonAction()
    {
        // 連打防止のために保存・次へボタンを非活性にする
        this._ChangeSaveAndNextButtonEnabled(false);
        // バックアップ先フォルダ名が不正
        if (!this._IsValid(this.BackupDestFolderName.Value))
        {
            //次へボタンを活性
            this._ChangeSaveAndNextButtonEnabled(true);
        }
        // 初期設定の場合は次の画面へ遷移
        else if (this.IsInitialSetting.Value)
        {
            // Both the name and the flag travel to the source-selection view as parameters keyed
            // by the property names, so the next screen can read them without this view model.
            // When the name is valid but this is not initial setup, neither branch runs and the
            // button stays disabled.
            var nav = new NavigationParameters();
            nav.Add(nameof(this.BackupDestFolderName), this.BackupDestFolderName.Value);
            nav.Add(nameof(this.IsInitialSetting), this.IsInitialSetting.Value);
            this.RegionManager.RequestNavigate("ContentRegion", "BackupSourcePreferenceView", nav);
        }
    }

    /// <summary>
    /// 保存ボタンの処理
    /// </summary>
    private async void _OnClickSaveButtonAction()
    {
        // 連打防止のために保存・次へボタンを非活性にする
        this._ChangeSaveAndNextButtonEnabled(false);

        // When the helper reports false, the modal delegate is called with false and no settings
        // are read or written.
        if(!Utils.Helpers.AppServiceControllerHelper.IsRunning(this.InjectionModel, this.DialogService, this.RegionManager))
        {
            this.ModalDelegateModel.ModalDelegate(false);
            return;
        }

        // バックアップ先フォルダ名が不正
        if (!this._IsValid(this.BackupDestFolderName.Value))
        {
            //保存ボタンを活性
            this._ChangeSaveAndNextButtonEnabled(true);
            // _IsValid has already shown the dialog for the first rule that failed, so only the
            // button needs restoring.
            return;
        }

        // Without access the field is cleared; that assignment also runs
        // _ModifyBackupDestFolderName, which empties _model's name and keeps the button off.
        if(!await this._HasSecurityFolderAuthority())
        {
            this._ChangeSaveAndNextButtonEnabled(false);
            this.BackupDestFolderName.Value = "";
            return;
        }

        var controller = new Controllers.BackupPreferenceController();
        var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
        BackupSettingModel backupSettingModel = new BackupSettingModel();

        var controllerOfDialog = new GalmeRen.Controllers.MessageDialog.MessageDialogController(this.InjectionModel);

        try
        {
            // The current settings are loaded fresh here so the save merges into what is on disk.
            // When the file is missing or cannot be deserialized, a default model is written and
            // backupSettingModel stays the freshly constructed instance.
            try
            {
                // 設定ファイルが存在する場合は現在のバックアップ設定を読み込む
                backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
            }
            catch (Exceptions.FileNotExistException e)
            {
                // 設定ファイルが存在しない場合初期のモデルを作成して保存
                Core.Utils.LogSingleton.Instance.Error(e);

                backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
            }
            catch (MessagePack.MessagePackSerializationException e)
            {
                // 暗号化設定が存在しない場合初期のモデルを作成して保存
                Core.Utils.LogSingleton.Instance.Error(e);

                backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
            }
            // エラーを外部に送出して続行しない
            catch (System.Exception)
            {
                // Any other load error leaves this inner try and lands in the outer catch below,
                // which shows the file-write error dialog.
                throw;
            }

            // The status of every backup source is requested concurrently; if any task faults,
            // WhenAll rethrows and the outer catch handles it.
            var tasks = new List<System.Threading.Tasks.Task<Core.Commanders.EachAutoBackupStatusCode>>();

            foreach (var backupSource in backupSettingModel.BackupSourceList)
            {
                tasks.Add(Utils.Extensions.BackupSourceModelExtension.GetAutoBackupStatusCode(backupSource));
            }

            var results = await System.Threading.Tasks.Task.WhenAll(tasks);

            // All returns true on an empty array, so with zero backup sources the destination is
            // saved directly. A single source not reporting None blocks the whole save.
            if (results.All(x => x == Core.Commanders.EachAutoBackupStatusCode.None))
            {
                // The destination is updated on the model before it is persisted, so SaveDefault
                // writes the new destination together with the loaded sources.
                await controller.UpdateBackupDestination(backupSettingModel, this.InjectionModel, this.BackupDestFolderName.Value);
                backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);
                this.ModalDelegateModel.ModalDelegate(false);
            }
            else
            {
                controllerOfDialog.ShowDialogAndWriteLog(
                    this.DialogService,
                    Core.Const.MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更
                    );

                // Re-enabled so the user can retry once the running backup finishes.
                this._ChangeSaveAndNextButtonEnabled(true);
            }
        }
        catch (System.Exception exc)
        {
            // Catches the rethrow from the load step as well as failures in the status checks, the
            // destination update and the final save.
            Core.Utils.LogSingleton.Instance.Error(exc);
            controllerOfDialog.ShowDialogAndWriteLog(
                this.DialogService,
                Core.Const.MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗
                );
            this._ChangeSaveAndNextButtonEnabled(true);
            return;
        }


    }

    /// <summary>
    /// 戻るボタンの処理
    /// </summary>
    private void _OnClickBackButtonAction()
    {
        // 初期設定から来た場合は1つ前の画面に戻る
        if (this.IsInitialSetting.Value)
        {
            // Pops the ContentRegion journal, returning to the view that navigated here during
            // initial setup.
            this.RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
        }
        // そうでない場合は画面を閉じる
        else
            this.ModalDelegateModel.ModalDelegate(false);
    }

    /// <summary>
    /// スキップボタンの処理
    /// </summary>
    private void _OnClickSkipButtonAction()
    {
        //設定モデルを生成
        var backupSettingModel = new BackupSettingModel();
        //初期化済みの設定は必要なのでIsInitializedをfalseからtrueする
        backupSettingModel.IsInitialized = true;
        // A brand-new model with only IsInitialized set replaces whatever default settings file
        // exists, so skipping leaves no backup sources or destination configured.
        var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();

        try
        {
            //実際にモデルをデフォルトの設定ファイルに保存する
            backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);
        }
        catch (System.Exception exc)
        {
            Core.Utils.LogSingleton.Instance.Error(exc);
            var controllerOfDialog = new GalmeRen.Controllers.MessageDialog.MessageDialogController(this.InjectionModel);
            controllerOfDialog.ShowDialogAndWriteLog(
                this.DialogService,
                Core.Const.MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗
                );
            // On a write failure the user stays on this screen; navigation to the main menu
            // happens only after a successful save.
            return;
        }

        //メインページに遷移する
        this.RegionManager.RequestNavigate("ContentRegion", "MainMenuView");
    }

    /// <summary>
    /// 保存前のデータチェック用メソッド
    /// </summary>
    /// <param name="backupDestFolderName">
    /// バックアップ先指定フォルダ名の入力内容
    /// </param>
    /// <returns>
    /// 入力された値が保存可能か不可能かを示すbool値
    /// </returns>
    private bool _IsValid(string backupDestFolderName)
    {
        // Checks run in order and stop at the first failure, so at most one dialog is shown per
        // call.
        var controllerOfDialog =
            new GalmeRen.Controllers.MessageDialog.MessageDialogController(this.InjectionModel);

        // バックアップ先フォルダ名の禁則警告文言チェック
        string prohibitedList = @"\/:*?""<>|";
        // The verbatim string holds the characters \ / : * ? " < > | (the doubled quote is one
        // character). For example "pc:01" fails here with the invalid-character message.
        if (prohibitedList.Any(x => backupDestFolderName.Contains(x)))
        {
            controllerOfDialog.ShowDialogAndWriteLog(
            this.DialogService,
            Core.Const.MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列
            );
            return false;
        }

        // For example ".backup" passes the character check but fails here with the leading-period
        // message.
        if (backupDestFolderName.StartsWith('.'))
        {
            controllerOfDialog.ShowDialogAndWriteLog(
            this.DialogService,
            Core.Const.MessagesForUsers.E_PROB0100_090002__バックアップ設定失敗__ファイル指定失敗_先頭ピリオド
            );
            return false;
        }


        // バックアップ先フォルダ名の文字数エラー警告文言チェック
        const int MAX_BACKUP_SOURCE_LENGTH = 255;
        // Length counts UTF-16 chars; a 256-character name fails, exactly 255 passes.
        if (backupDestFolderName.Length > MAX_BACKUP_SOURCE_LENGTH)
        {
            controllerOfDialog.ShowDialogAndWriteLog(
            this.DialogService,
            Core.Const.MessagesForUsers.E_PROB0100_090003__バックアップ設定失敗__ファイル指定失敗_ファイル名文字数超過
            );

            return false;
        }

        // Passing all three rules means only that the name is acceptable locally; access and
        // server-side checks happen later in the save path.
        return true;
    }

    /// <summary>
    /// 保存・次ボタンの活性無効切り替え用メソッド
    /// </summary>
    /// <param name="isEnabled">
    /// trueなら保存・次へボタンは活性
    /// falseなら保存・次へボタンは非活性
    /// </param>
    private void _ChangeSaveAndNextButtonEnabled(bool isEnabled)
    {
        if (System.String.IsNullOrEmpty(this.BackupDestFolderName.Value))
        {
            this.IsEnabledNextButtton.Value = false;
        }
        else
        {
            this.IsEnabledNextButtton.Value = isEnabled;
        }
    }

    /// <summary>
    /// Releases the commands and reactive properties created in the field initializers, which also
    /// ends the constructor's subscriptions.
    /// </summary>
    public void Dispose()
    {
        this.OnClickNextButtonCommand.Dispose();
        this.OnClickBackButtonCommand.Dispose();
        this.OnClickSaveButtonCommand.Dispose();
        this.OnClickSkipButtonCommand.Dispose();
        this.IsEnabledNextButtton.Dispose();
        this.IsInitialSetting.Dispose();
        this.BackupDestFolderName.Dispose();
    }

    public async void OnNavigatedTo(NavigationContext navigationContext)
    {
        // A missing parameter or a non-bool value yields null from the cast, and null == true is
        // false, so edit mode is the default.
        this.IsInitialSetting.Value = navigationContext.Parameters[nameof(this.IsInitialSetting)] as bool? == true;
        this._isForcedOutputLog = this.IsInitialSetting.Value;

        // 初期設定の場合は指定箇所をPCの名前に変更
        if (this.IsInitialSetting.Value)
        {
            var response = new API.Models.User.UserInformationResponseModel();
            // The retry wrapper replaces response from inside the lambda; if every attempt fails,
            // the default response object built above is what the check below reads.
            await Core.Utils.CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                var connectSetting = this._LoadConnectSetting();

                var repository = new API.Repositories.User.UserInformationRepository();
                response = await repository.GetClient(connectSetting.InternetProtocol).GetAsync(this.InjectionModel);
            });

            // セキュリティフォルダへのアクセス権限がなく、専用認証モード以外ならバックアップ先画面をスキップさせる
            if (response.SecurityFolderAccess == 0 &&
                this.InjectionModel.AuthType == API.Const.AuthenticationType.LineAuth &&
                Core.Const.CoreConstFactory.Const.APP_MODE != Core.Const.AppMode.GakunaviMode)
            {
                // Skipping saves default settings and requests navigation to the main menu, but
                // execution still continues and sets the folder name below.
                this._OnClickSkipButtonAction();
            }

            // The machine name is the suggested default destination during initial setup.
            this.BackupDestFolderName.Value = System.Environment.MachineName;
        }
        // 初期設定以外は保存済みの値を読み込んで表示する
        else
        {
            // Edit mode loads the saved settings using the same fallback pattern as the save
            // handler, writing a default model when the file is missing or unreadable.
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSettingModel = new BackupSettingModel();

            try
            {
                try
                {
                    // backupDestObjectIdはすでに設定ファイルに保存してある
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (Exceptions.FileNotExistException e)
                {
                    // 設定ファイルが存在しない場合初期のモデルを作成して保存
                    Core.Utils.LogSingleton.Instance.Error(e);

                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    // 暗号化設定が存在しない場合初期のモデルを作成して保存
                    Core.Utils.LogSingleton.Instance.Error(e);

                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                }
                // エラーを外部に送出して続行しない
                catch (System.Exception)
                {
                    throw;
                }

                // The connection settings file is also loaded; when it is missing or unreadable, a
                // model carrying the logged-in account ID is written so later loads find one.
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                CipheredAccountConnectSettingModel accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();

                try
                {
                    connectSetting = connectSettingRepository.LoadDefault();
                }
                catch (Exceptions.FileNotExistException e)
                {
                    // 設定ファイルが存在しない場合初期のモデルを作成して保存
                    Core.Utils.LogSingleton.Instance.Error(e);
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(this.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    // 暗号化設定が存在しない場合初期のモデルを作成して保存
                    Core.Utils.LogSingleton.Instance.Error(e);
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(this.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                // エラーを外部に送出して続行しない
                catch (System.Exception)
                {
                    throw;
                }

                // Returning here skips the final enable call, and clearing the name keeps the
                // button disabled through the property subscription.
                if (!await this._HasSecurityFolderAuthority())
                {
                    this.BackupDestFolderName.Value = "";
                    return;
                }

                // バックアップ指定場所取得
                bool isBackupDestError = false;
                // No stored object ID means no destination was chosen yet, so the machine name is
                // offered as in initial setup.
                if (String.IsNullOrEmpty(backupSettingModel.BackupDestObjectId))
                {
                    isBackupDestError = false;
                    this.BackupDestFolderName.Value = System.Environment.MachineName;
                }
                else
                {
                    try
                    {
                        // 取得処理
                        await Core.Utils.CommonUtil.ExecuteApiWithRetryAsync(async () =>
                        {
                            var fileDetailRepository = new API.Repositories.FileSystemObject.FetchFileDetailRepository();

                            // The stored object ID is resolved to its current file name through
                            // the API, so a renamed folder shows its new name.
                            var fileDetail = await fileDetailRepository.GetClient(this.InjectionModel.InternetProtocol).GetAsync(
                                this.InjectionModel,
                                backupSettingModel.BackupDestObjectId);
                            this.BackupDestFolderName.Value = fileDetail.ObjectInfo.FileName;
                        });
                    }
                    catch (System.Exception exc)
                    {
                        Core.Utils.LogSingleton.Instance.Error(exc);
                        // Any failure, after retries, is treated as an invalid or deleted
                        // destination and reported below instead of being rethrown.
                        isBackupDestError = true;
                    }


                }

                if (isBackupDestError)
                {
                    var controllerOfDialog = new GalmeRen.Controllers.MessageDialog.MessageDialogController(this.InjectionModel);
                    controllerOfDialog.ShowDialogAndWriteLog(
                        this.DialogService,
                        Core.Const.MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済
                        );
                    // Falls back to the machine name so the user can pick a new destination and
                    // save.
                    this.BackupDestFolderName.Value = System.Environment.MachineName;
                }
            }
            catch (System.Exception exc)
            {
                Core.Utils.LogSingleton.Instance.Error(exc);
                // Errors from the settings loads are logged and rethrown out of this async void
                // method instead of being shown in a dialog.
                throw;

            }
        }

        // 保存・次へボタンを有効にする
        this._ChangeSaveAndNextButtonEnabled(true);
    }

    /// <summary>
    /// Returns true without any API call when the current protocol needs no authority check.
    /// Otherwise it fetches user information and returns false, after showing a warning, when
    /// SecurityFolderAccess is 0.
    /// </summary>
    private async Task<bool> _HasSecurityFolderAuthority()
    {
        if (!Core.Utils.CommonUtil.IsNeedSecurityFolderAuthorityCheck(this.InjectionModel.InternetProtocol))
        {
            return true;
        }

        var response = new API.Models.User.UserInformationResponseModel();
        // Connection settings are reloaded inside the retry lambda, so each attempt uses the
        // protocol from the current settings file.
        await Core.Utils.CommonUtil.ExecuteApiWithRetryAsync(async () =>
        {
            var connectSetting = this._LoadConnectSetting();

            var repository = new API.Repositories.User.UserInformationRepository();
            response = await repository.GetClient(connectSetting.InternetProtocol).GetAsync(this.InjectionModel);
        });

        // Both app-mode branches below show the same warning, so the result depends only on the
        // access value.
        if (response.SecurityFolderAccess == 0)
        {
            // セキュリティフォルダアクセス権限がない場合は警告を表示
            var controllerOfDialog = new GalmeRen.Controllers.MessageDialog.MessageDialogController(this.InjectionModel);
            if (Core.Const.CoreConstFactory.Const.APP_MODE != Core.Const.AppMode.GAKUENID_MODE)
            {
                controllerOfDialog.ShowDialogAndWriteLog(
                    this.DialogService,
                    Core.Const.MessagesForUsers.W_COMMON_070001__自動バックアップ設定__セキュリティフォルダへのアクセス権限なし
                    );
            }
            else
            {
                controllerOfDialog.ShowDialogAndWriteLog(
                    this.DialogService,
                    Core.Const.MessagesForUsers.W_COMMON_070001__自動バックアップ設定__セキュリティフォルダへのアクセス権限なし
                    );
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns a new model filled from the default connection settings file. When the file is
    /// missing or cannot be deserialized, the empty model is saved and returned instead.
    /// </summary>
    private Core.Models.CipheredConnectSettingModel _LoadConnectSetting()
    {
        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        var connectSetting = new Core.Models.CipheredConnectSettingModel();

        try
        {
            try
            {
                // Copying into a locally created instance means the method always returns its own
                // object, whether the load succeeded or the fallback ran.
                connectSetting.Copy(connectSettingRepository.LoadDefault());
            }
            catch (Exceptions.FileNotExistException e)
            {
                // 設定ファイルが存在しない場合初期のモデルを作成して保存
                Core.Utils.LogSingleton.Instance.Error(e);

                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePack.MessagePackSerializationException e)
            {
                // 暗号化設定が存在しない場合初期のモデルを作成して保存
                Core.Utils.LogSingleton.Instance.Error(e);

                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        // エラーを外部に送出して続行しない
        catch (System.Exception exc)
        {
            // Reached by the inner rethrow and by a SaveDefault failure in either fallback; the
            // error is logged once here and propagated to the caller.
            Core.Utils.LogSingleton.Instance.Error(exc);

            throw;
        }

        return connectSetting;
    }

    /// <summary>
    /// Returning true lets Prism reuse this existing instance for every navigation request to the
    /// view, so OnNavigatedTo must reset all state it relies on.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    /// <summary>
    /// Nothing is released on leaving; cleanup happens in Dispose.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    { }
}
