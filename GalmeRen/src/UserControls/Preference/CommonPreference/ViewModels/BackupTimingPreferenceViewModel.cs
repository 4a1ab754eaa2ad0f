/*
 * View model for the automatic backup timing screen: it holds the schedule the user picks (daily
 * or chosen weekdays, a backup time and an optional pause window) and writes it into the stored
 * backup setting for the current account. Subscriptions made in the constructor copy each bound
 * property into a BackupInitialSettingModel and recompute whether the completion button is
 * enabled. OnNavigatedTo must run before the commands are used, because it reads the navigation
 * parameters, resets every property and, outside the initial setting, loads the saved schedule.
 * The completion command then takes one of two paths. During the initial setting it builds a new
 * backup setting (destination, source folder, timing) behind a progress view and moves to the main
 * menu. Otherwise it updates the timing of the existing setting once the service is running and
 * every source reports status None, and in both paths the edited schedule is written only after
 * the user answers Yes.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.User;
using GalmeRen.API.Repositories.User;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Authentication;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.CommonPreference.Controllers;
using GalmeRen.UserControls.Preference.CommonPreference.Models;
using GalmeRen.UserControls.Preference.CommonPreference.Views;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using static Reactive.Bindings.ReactiveProperty;

namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels
{
    /// <summary>
    /// 自動アップロード設定画面向けViewModelです。
    /// </summary>
    public class BackupTimingPreferenceViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// These navigation parameters are copied in OnNavigatedTo and read only by the
        /// initial-setting path: the destination folder name, the source folder path, the two
        /// credential strings handed to AddBackupSource, and whether files directly under the
        /// folder are included (false when that parameter is missing or is not a bool).
        /// </summary>
        private string _backupDestFolderName;
        private string _autoBackupFolderPath;
        private string _id;
        private string _password;
        private bool _isEnableDirectlyUnderTheFolder;

        /// <summary>
        /// リージョンマネージャー
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// 確認画面遷移モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        /// <summary>
        /// モーダルウィンドウコールバック
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }
        /// <summary>
        /// ダイアログを操作するためのサービス
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }
        /// <summary>
        /// 認証処理を統括管理するクラス
        /// </summary>
        private AuthenticationControllerBase _authController = AuthenticationControllerFactory.Create();
        /// <summary>
        /// モデルクラス
        /// </summary>
        private BackupInitialSettingModel _model = new ();
        /// <summary>
        /// ログ出力を強制するかどうか
        /// </summary>
        private bool _isForcedOutputLog = true;
        /// <summary>
        /// バックアップ設定モデル
        /// </summary>
        private BackupSettingModel _backupSettingModel = null;
        /// <summary>
        /// 初回設定かどうか
        /// </summary>
        public ReactiveProperty<bool> IsInitialSetting { get; set; } = new();

        /// <summary>
        /// 完了ボタンを押した際に実行するコマンド
        /// </summary>
        public ReactiveCommand OnClickCompletedButtonCommand { get; } = new();
        /// <summary>
        /// 戻るボタンを押した際に実行するコマンド
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new();
        /// <summary>
        /// 自動アップロードの設定
        /// </summary>
        public ReactiveProperty<AutoBackupTiming> AutoBackupTiming { get; set; } = new(Core.Const.AutoBackupTiming.SpecifyTheDayOfWeek);
        /// <summary>
        /// バックアップの曜日(月曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekMon { get; set; } = new();
        /// <summary>
        /// バックアップの曜日(火曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekTue { get; set; } = new();
        /// <summary>
        /// バックアップの曜日(水曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekWed { get; set; } = new();
        /// <summary>
        /// バックアップの曜日(木曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekThu { get; set; } = new();
        /// <summary>
        /// バックアップの曜日(金曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekFri { get; set; } = new();
        /// <summary>
        /// バックアップの曜日(土曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekSat { get; set; } = new();
        /// <summary>
        /// バックアップの曜日(日曜日)を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupTimingOnWeekSun { get; set; } = new();
        /// <summary>
        /// バックアップの一時停止を有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupPause { get; set; } = new();
        /// <summary>
        /// 選択されたバックアップの時刻
        /// </summary>
        public ReactiveProperty<TimeSpan> SelectedBackupTime { get; set; } = new(DateTime.Now.TimeOfDay);
        /// <summary>
        /// 選択されたバックアップの時刻[時間]
        /// </summary>
        public ReactiveProperty<int> SelectedBackupTimeHour { get; set; } = new();
        /// <summary>
        /// 選択されたバックアップの時刻[分]
        /// </summary>
        public ReactiveProperty<int> SelectedBackupTimeMinute { get; set; } = new();
        /// <summary>
        /// 選択されたバックアップの一時停止開始時間
        /// </summary>
        public ReactiveProperty<TimeSpan> SelectedPauseStartTime { get; set; } = new(DateTime.Now.TimeOfDay);
        /// <summary>
        /// 選択されたバックアップの一時停止開始時間[時間]
        /// </summary>
        public ReactiveProperty<int> SelectedPauseStartTimeHour { get; set; } = new();
        /// <summary>
        /// 選択されたバックアップの一時停止開始時間[分]
        /// </summary>
        public ReactiveProperty<int> SelectedPauseStartTimeMinute { get; set; } = new();
        /// <summary>
        /// 選択されたバックアップの一時停止終了時間
        /// </summary>
        public ReactiveProperty<TimeSpan> SelectedPauseEndTime { get; set; } = new(DateTime.Now.TimeOfDay);
        /// <summary>
        /// 選択されたバックアップの一時停止終了時間[時間]
        /// </summary>
        public ReactiveProperty<int> SelectedPauseEndTimeHour { get; set; } = new();
        /// <summary>
        /// 選択されたバックアップの一時停止終了時間[分]
        /// </summary>
        public ReactiveProperty<int> SelectedPauseEndTimeMinute { get; set; } = new();
        /// <summary>
        /// 完了ボタンを有効にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableCompletedButton { get; set; } = new();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BackupTimingPreferenceViewModel()
        {
            // Both commands only forward to private handlers; the completion handler is async
            // void, so its awaited work continues after the command's execution has returned.
            OnClickCompletedButtonCommand.Subscribe(_ => _OnClickCompletedButtonAction());
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());

            // ReactiveProperty sends its current value as soon as it is subscribed, so this runs
            // once right away with SpecifyTheDayOfWeek. Every later change keeps _model and the completion
            // button in step.
            AutoBackupTiming.Subscribe(x => _ModifyAutoBackupTiming(x));
            // The pause flag and the three TimeSpan properties are copied straight into _model;
            // the separate hour and minute properties are not subscribed here, so only the
            // TimeSpan values reach _model.
            IsEnableBackupPause.Subscribe(x => _model.IsEnableBackupPause = x);
            SelectedBackupTime.Subscribe(x => _model.SelectedBackupTime = x);
            SelectedPauseStartTime.Subscribe(x => _model.SelectedPauseStartTime = x);
            SelectedPauseEndTime.Subscribe(x => _model.SelectedPauseEndTime = x);

            // Each weekday writes its own slot in _model's day list, indexed Sunday = 0 through
            // Saturday = 6, the same order OnNavigatedTo uses when reading the saved setting. Each
            // subscription also fires once at construction, so the button state is recomputed as
            // each one fires.
            IsEnableBackupTimingOnWeekMon.Subscribe(x => _ModifyAutoBackupTimingOnWeek(1, x));
            IsEnableBackupTimingOnWeekTue.Subscribe(x => _ModifyAutoBackupTimingOnWeek(2, x));
            IsEnableBackupTimingOnWeekWed.Subscribe(x => _ModifyAutoBackupTimingOnWeek(3, x));
            IsEnableBackupTimingOnWeekThu.Subscribe(x => _ModifyAutoBackupTimingOnWeek(4, x));
            IsEnableBackupTimingOnWeekFri.Subscribe(x => _ModifyAutoBackupTimingOnWeek(5, x));
            IsEnableBackupTimingOnWeekSat.Subscribe(x => _ModifyAutoBackupTimingOnWeek(6, x));
            IsEnableBackupTimingOnWeekSun.Subscribe(x => _ModifyAutoBackupTimingOnWeek(0, x));
        }

        /// <summary>
        /// 自動バックアップの設定をモデルに反映します
        /// </summary>
        private void _ModifyAutoBackupTiming(AutoBackupTiming value)
        {
            // Stored before the button check, so _model holds the latest timing, including the
            // SpecifyTheDayOfWeek value emitted at construction.
            _model.AutoBackupTiming = value;
            if (value == Core.Const.AutoBackupTiming.Daily)
            {
                // Daily needs no weekday, so the button is enabled whatever the day list holds.
                this.IsEnableCompletedButton.Value = true;
            }
            else
            {
                // Only a day-of-week schedule needs at least one chosen day. With all seven days
                // false, SpecifyTheDayOfWeek disables the button.
                this.IsEnableCompletedButton.Value = _model.IsEnableBackupTimingOnWeekList.Contains(true);
            }
        }

        /// <summary>
        /// 自動バックアップの曜日設定をモデルに反映します
        /// </summary>
        private void _ModifyAutoBackupTimingOnWeek(int listIndex, bool value)
        {
            // The list is indexed directly, so listIndex must be 0 to 6 and the model's list must
            // already hold at least seven entries.
            _model.IsEnableBackupTimingOnWeekList[listIndex] = value;

            // Daily ignores the day list, so the button stays on even when every day is cleared.
            if (AutoBackupTiming.Value == Core.Const.AutoBackupTiming.Daily)
            {
                IsEnableCompletedButton.Value = true;
            }
            else
            {
                // Example: with SpecifyTheDayOfWeek, ticking only Wednesday writes true to slot 3
                // and enables the button; clearing it again leaves every slot false and disables
                // it.
                IsEnableCompletedButton.Value = _model.IsEnableBackupTimingOnWeekList.Contains(true);
            }
        }

        /// <summary>
        /// 戻るボタンを押した際に発行されるイベント
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            // During the initial setting, Back moves within the ContentRegion flow to the
            // source-folder screen; otherwise it calls the modal callback with false and nothing
            // is saved.
            if (IsInitialSetting.Value)
            {
                // バックアップフォルダの追加画面への遷移
                NavigationParameters p = new NavigationParameters();
                // Only the initial-setting flag (true on this branch) and the destination folder
                // name are sent back; the other parameters this screen received are not.
                p.Add("IsInitialSetting", IsInitialSetting.Value);
                p.Add("BackupDestFolderName", _backupDestFolderName);
                RegionManager.RequestNavigate("ContentRegion", "BackupSourcePreferenceView", p);
            }
            else
            {
                ModalDelegateModel.ModalDelegate.Invoke(false);
                return;
            }
        }

        /// <summary>
        /// 完了ボタンを押した際に発行されるイベント
        /// </summary>
        private async void _OnClickCompletedButtonAction()
        {
            // _CreateInitialSetting handles its own navigation and errors; this handler only
            // awaits it.
            if (IsInitialSetting.Value)
            {
                // 初期設定処理
                await _CreateInitialSetting();
            }
            else
            {
                // When the helper reports that the service is not running, the modal is closed
                // without loading or saving the setting.
                if (!AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
                {
                    // PROBkサービスが起動していない場合
                    ModalDelegateModel.ModalDelegate.Invoke(false);
                    return;
                }

                // Everything below, including the status queries and the save, runs in one try;
                // any exception is logged, a fixed error dialog is shown, and the modal stays
                // open.
                try
                {
                    // バックアップ設定を取得
                    BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    BackupSettingModel backupSetting = new BackupSettingModel();
                    try
                    {
                        // LoadDefault is keyed by the account. If it throws FileNotExistException
                        // or MessagePackSerializationException, a default BackupSettingModel is
                        // saved over the file and backupSetting keeps its freshly constructed
                        // values.
                        backupSetting.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
                    }
                    catch (FileNotExistException e)
                    {
                        LogSingleton.Instance.Error(e);
                        backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    }
                    catch (MessagePackSerializationException e)
                    {
                        LogSingleton.Instance.Error(e);
                        backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    }
                    catch (Exception)
                    {
                        // Any other load failure reaches the outer catch, which logs it and shows
                        // the error dialog.
                        throw;
                    }

                    MessageDialogController messageDialogController = new MessageDialogController(this.InjectionModel);
                    // One status task per backup source is started before any is awaited, so the
                    // checks run concurrently.
                    List<Task<EachAutoBackupStatusCode>> tasks = new List<Task<EachAutoBackupStatusCode>>();
                    
                    // 自動バックアップ可能かどうかのステータスコードを取得します。
                    foreach (BackupSourceModel backupSource in backupSetting.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    // Task.WhenAll returns the results in source-list order. With an empty source
                    // list, for example after a default setting was just saved, it returns an
                    // empty array and All(...) is true, so the timing update goes ahead.
                    var results = await Task.WhenAll(tasks);

                    // 各バックアップ対象において自動バックアップ可能どうかを確認します。
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        // UpdateBackupTiming writes _model's schedule into the in-memory
                        // backupSetting; the file changes only if the user confirms below.
                        var controller = new BackupPreferenceController();
                        // バックアップの自動更新予定を更新します。
                        controller.UpdateBackupTiming(backupSetting, this._model);

                        // 画面を遷移して良いかどうかを確認
                        ButtonResult result = messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROB0110_090005__バックアップ設定確認__自動バックアップ設定完了確認);
                        // On any answer other than Yes, nothing is saved and the modal stays open
                        // for further editing.
                        if (result == ButtonResult.Yes)
                        {
                            backupSettingRepository.SaveDefault(backupSetting, InjectionModel.AccountId);
                            // 詳細表示ダイアログの画面から遷移
                            ModalDelegateModel.ModalDelegate.Invoke(false);
                        }
                    }
                    else
                    {
                        // If any source reports a status other than None, the timing is left
                        // unchanged: an error dialog is shown and the modal is closed without
                        // saving.
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
                        ModalDelegateModel.ModalDelegate.Invoke(false);
                    }
                 }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0300_110006__アップロード__権限なし);
                }

                
            }
        }

        /// <summary>
        /// 初期設定処理
        /// </summary>
        private async Task _CreateInitialSetting()
        {
            // 待機中画面への遷移
            RegionManager.RequestNavigate("ContentRegion", "ProgressRingView");

            // From here, every path that does not reach the main menu goes back one journal entry
            // and leaves the progress view.
            try
            {
                if (!await _HasSecurityFolderAuthority())
                {
                    // フォルダを登録できない利用者の場合、元の画面に戻る
                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                    return;
                }
                // A new setting object is filled step by step below and written to disk only after
                // confirmation, so none of the earlier returns saves anything.
                BackupSettingModel backupSettingModel = new BackupSettingModel();
                // 自動アップロードの再設定の場合
                if (_backupSettingModel != null)
                {
                    backupSettingModel.Copy(_backupSettingModel);
                }

                // 自動アップロード設定を行う為、処理完了の時点で自動更新処理を稼働状態にする
                backupSettingModel.IsEnableAutoBackup = true;
                // The controller calls run in a fixed order: the destination is awaited first,
                // then the source folder is added, then the timing from _model is applied.
                BackupPreferenceController controller = new BackupPreferenceController();

                // バックアップのアップロード先を設定
                await controller.UpdateBackupDestination(backupSettingModel, InjectionModel, _backupDestFolderName);

                // バックアップ対象を設定
                if (!controller.AddBackupSource(backupSettingModel, _autoBackupFolderPath, _isEnableDirectlyUnderTheFolder, DialogService, _id, _password))
                {
                    // 添付フォルダや直下のファイルが存在しない、バックアップ対象フォルダの監視をできない場合、処理を中断
                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                    return;
                }

                // バックアップの自動更新予定を更新
                controller.UpdateBackupTiming(backupSettingModel, this._model);
                // すでに初期設定が実行されたことを示すフラグを設定
                backupSettingModel.IsInitialized = true;

                // 完了ボタンが押下された際の確認ダイアログ
                MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                // This is the same confirmation message the non-initial path uses; only Yes saves
                // and moves to the main menu.
                ButtonResult result = messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROB0110_090005__バックアップ設定確認__自動バックアップ設定完了確認);
                if (result == ButtonResult.Yes)
                {
                    // メニュー画面に遷移し、自動アップロード設定内容を登録
                    BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    try
                    {
                        // A save failure is logged here and rethrown, so the outer catch logs it
                        // again and returns to the previous view instead of the menu.
                        backupSettingRepository.SaveDefault(backupSettingModel, InjectionModel.AccountId);
                    }
                    catch (Exception e)
                    {
                        LogSingleton.Instance.Error(e);
                        throw;
                    }
                    RegionManager.RequestNavigate("ContentRegion", "MainMenuView");
                }
                else
                {
                    // 元の画面に戻る
                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the authority check, the controller calls or the save end here;
                // the user is returned to the previous view, and this catch shows no dialog.
                LogSingleton.Instance.Error(e);
                // 前の画面に戻る
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
            }
        }

        /// <summary>
        /// 外部暗号化通信を行う場合に限り、添付フォルダ格納権限があるかどうかチェック
        /// 権限がない場合、その旨をダイアログで表示します。
        /// </summary>
        private async Task<bool> _HasSecurityFolderAuthority()
        {
            // The gate depends on the protocol in InjectionModel; when no check is needed, the
            // method returns true without reading settings or calling the API.
            if (!CommonUtil.IsNeedSecurityFolderAuthorityCheck(InjectionModel.InternetProtocol))
            {
                return true;
            }
            CipheredConnectSettingModelRepository cipheredConnectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    // On a missing or unreadable file, the still-default connectSetting is saved
                    // back and used as is for the API client below.
                    connectSetting.Copy(cipheredConnectSettingRepository.LoadDefault(""));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    cipheredConnectSettingRepository.SaveDefault(connectSetting, "");
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    cipheredConnectSettingRepository.SaveDefault(connectSetting, "");
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                // Other load failures are logged and rethrown to _CreateInitialSetting, whose
                // catch returns to the previous view.
                LogSingleton.Instance.Error(e);
                throw;
            }
            UserInformationResponseModel response = new UserInformationResponseModel();
            // The API call goes through the retry helper with the arguments shown. The client is
            // chosen by the protocol stored in connectSetting, not the InjectionModel protocol
            // used by the gate above.
            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                UserInformationRepository repository = new UserInformationRepository();
                response = await repository.GetClient(connectSetting.InternetProtocol).GetAsync(InjectionModel);
            }, 3, 5);
            // A SecurityFolderAccess of 0 counts as no access: a warning dialog is shown, and
            // false makes the caller go back. Any other value passes.
            if (response.SecurityFolderAccess == 0)
            {
                MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                if (CoreConstFactory.Const.APP_MODE == AppMode.Pandaria)
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_COMMON_070001__自動バックアップ設定__セキュリティフォルダへのアクセス権限なし);
                }
                else
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_COMMON_070001__自動バックアップ設定__セキュリティフォルダへのアクセス権限なし);
                }
                return false;
            }
            return true;
        }
        #region INTERFACE IMPLEMENTATION

        /// <summary>
        /// Disposing the commands and properties ends the subscriptions made in the constructor, so
        /// further changes no longer reach _model or the button state.
        /// </summary>
        public void Dispose()
        {
            OnClickCompletedButtonCommand.Dispose();
            OnClickBackButtonCommand.Dispose();
            SelectedBackupTime.Dispose();
            SelectedBackupTimeHour.Dispose();
            SelectedBackupTimeMinute.Dispose();
            SelectedPauseStartTime.Dispose();
            SelectedPauseStartTimeHour.Dispose();
            SelectedPauseStartTimeMinute.Dispose();
            SelectedPauseEndTime.Dispose();
            SelectedPauseEndTimeHour.Dispose();
            SelectedPauseEndTimeMinute.Dispose();
            IsEnableBackupTimingOnWeekSun.Dispose();
            IsEnableBackupTimingOnWeekMon.Dispose();
            IsEnableBackupTimingOnWeekTue.Dispose();
            IsEnableBackupTimingOnWeekWed.Dispose();
            IsEnableBackupTimingOnWeekThu.Dispose();
            IsEnableBackupTimingOnWeekFri.Dispose();
            IsEnableBackupTimingOnWeekSat.Dispose();
            IsEnableCompletedButton.Dispose();
            AutoBackupTiming.Dispose();
            IsEnableBackupPause.Dispose();
        }

        /// <summary>
        /// Prism calls this on each navigation to the view. Because IsNavigationTarget returns
        /// true, a reused instance is reinitialised here, so every property is reset before any
        /// saved values are applied.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _backupDestFolderName = navigationContext.Parameters["BackupDestFolderName"] as string;
            _autoBackupFolderPath = navigationContext.Parameters["AutoBackupFolderPath"] as string;
            _isEnableDirectlyUnderTheFolder = navigationContext.Parameters["IsEnableDirectlyUnderTheFolder"] as bool? ?? false;
            // IsInitialSetting is false when the parameter is missing, which selects the edit path
            // that loads the saved setting.
            this.IsInitialSetting.Value = navigationContext.Parameters["IsInitialSetting"] as bool? ?? false;
            _id = navigationContext.Parameters["Id"] as string;
            _password = navigationContext.Parameters["Password"] as string;
            _isForcedOutputLog = this.IsInitialSetting.Value;

            // 各項目の初期化
            AutoBackupTiming.Value = Core.Const.AutoBackupTiming.Daily;
            IsEnableBackupPause.Value = false;

            // These days are cleared after Daily has been set, so the button stays enabled
            // throughout. ReactiveProperty notifies only when a value changes, so days that are
            // already false cause no call.
            IsEnableBackupTimingOnWeekMon.Value = false;
            IsEnableBackupTimingOnWeekTue.Value = false;
            IsEnableBackupTimingOnWeekWed.Value = false;
            IsEnableBackupTimingOnWeekThu.Value = false;
            IsEnableBackupTimingOnWeekFri.Value = false;
            IsEnableBackupTimingOnWeekSat.Value = false;
            IsEnableBackupTimingOnWeekSun.Value = false;

            // Outside the initial setting, these current-time defaults are replaced by the saved
            // times below; each hour and minute property is derived from its TimeSpan.
            SelectedBackupTime.Value = DateTime.Now.TimeOfDay;
            SelectedBackupTimeHour.Value = SelectedBackupTime.Value.Hours;
            SelectedBackupTimeMinute.Value = SelectedBackupTime.Value.Minutes;

            SelectedPauseStartTime.Value = DateTime.Now.TimeOfDay;
            SelectedPauseStartTimeHour.Value = SelectedPauseStartTime.Value.Hours;
            SelectedPauseStartTimeMinute.Value = SelectedPauseStartTime.Value.Minutes;

            SelectedPauseEndTime.Value = DateTime.Now.TimeOfDay;
            SelectedPauseEndTimeHour.Value = SelectedPauseEndTime.Value.Hours;
            SelectedPauseEndTimeMinute.Value = SelectedPauseEndTime.Value.Minutes;

            if (!this.IsInitialSetting.Value)
            {
                // 初期設定以外の場合に限り、自動アップロード設定の値で初期化する
                var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                BackupSettingModel backupSetting = new BackupSettingModel();
                try
                {
                    try
                    {
                        // This uses the same recovery as the completion handler: a missing or
                        // unreadable file is replaced by a default setting, and the screen then
                        // shows that default's values.
                        backupSetting.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
                    }
                    catch (FileNotExistException e)
                    {
                        LogSingleton.Instance.Error(e);
                        backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    }
                    catch (MessagePackSerializationException e)
                    {
                        LogSingleton.Instance.Error(e);
                        backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    // Unlike the completion handler, this path lets the failure propagate out of
                    // OnNavigatedTo after logging it.
                    throw;
                }

                // Worked trace for a saved SpecifyTheDayOfWeek schedule with Monday and Wednesday:
                // setting the timing first finds every day still false and disables the button.
                // Then Monday (slot 1) turns true and enables it, and Wednesday (slot 3) keeps it
                // enabled.
                AutoBackupTiming.Value = backupSetting.AutoBackupTiming;
                IsEnableBackupPause.Value = backupSetting.IsEnableBackupPause;

                // Slots are read in the same Sunday = 0 order the constructor writes in, so each
                // checkbox maps back to its own slot.
                IsEnableBackupTimingOnWeekMon.Value = backupSetting.IsEnableBackupTimingOnWeekList[1];
                IsEnableBackupTimingOnWeekTue.Value = backupSetting.IsEnableBackupTimingOnWeekList[2];
                IsEnableBackupTimingOnWeekWed.Value = backupSetting.IsEnableBackupTimingOnWeekList[3];
                IsEnableBackupTimingOnWeekThu.Value = backupSetting.IsEnableBackupTimingOnWeekList[4];
                IsEnableBackupTimingOnWeekFri.Value = backupSetting.IsEnableBackupTimingOnWeekList[5];
                IsEnableBackupTimingOnWeekSat.Value = backupSetting.IsEnableBackupTimingOnWeekList[6];
                IsEnableBackupTimingOnWeekSun.Value = backupSetting.IsEnableBackupTimingOnWeekList[0];

                // Example: a saved BackupTimingTime of 21:30 gives SelectedBackupTimeHour 21 and
                // SelectedBackupTimeMinute 30.
                SelectedBackupTime.Value = backupSetting.BackupTimingTime;
                SelectedBackupTimeHour.Value = SelectedBackupTime.Value.Hours;
                SelectedBackupTimeMinute.Value = SelectedBackupTime.Value.Minutes;

                SelectedPauseStartTime.Value = backupSetting.BackupPauseTimingStartTime;
                SelectedPauseStartTimeHour.Value = SelectedPauseStartTime.Value.Hours;
                SelectedPauseStartTimeMinute.Value = SelectedPauseStartTime.Value.Minutes;

                SelectedPauseEndTime.Value = backupSetting.BackupPauseTimingEndTime;
                SelectedPauseEndTimeHour.Value = SelectedPauseEndTime.Value.Hours;
                SelectedPauseEndTimeMinute.Value = SelectedPauseEndTime.Value.Minutes;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {

            // Returning true lets Prism reuse this instance for every navigation to the view, so
            // state from an earlier visit remains until OnNavigatedTo resets it.
            return true;
        }

        /// <summary>
        /// Nothing is saved or cleared when leaving; unsaved edits stay in this instance until the
        /// next OnNavigatedTo resets them.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
