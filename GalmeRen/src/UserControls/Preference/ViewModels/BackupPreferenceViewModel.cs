/*
 * Backs the backup preferences tab. When the tab becomes active, it reads the account's backup
 * settings file and copies each value into a reactive property for the view. It also keeps an
 * observable list of backup sources matched to the file by ClientAutoBackupId. A one-second timer
 * runs only while the tab is active: it re-reads the file, refreshes the list when the list length
 * no longer matches, and asks each list item to update itself. The auto-backup toggle and the five
 * setting buttons first check every source's status concurrently; the toggle then validates and
 * saves or reverts itself, while each button opens a modal in "ModalRegion" and disables the
 * controls until that modal's close action reloads the view. The _isLoading and _isUndo flags stop
 * values written by this class from being saved again through the toggle's subscription.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.Models;
using GalmeRen.UserControls.Preference.Parts.Models;
using GalmeRen.UserControls.Preference.Parts.ViewModels;
using GalmeRen.Utils;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using MessagePack;
using Prism;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using Unity;

namespace GalmeRen.UserControls.Preference.ViewModels
{
    public partial class BackupPreferenceViewModel : BindableBase, IDisposable, IJournalAware, IActiveAware
    {
        /// <summary>
        /// バックアップリスト項目
        /// </summary>
        ObservableCollection<BackupListItemModel> _backupListItem { get; set; }

        /// <summary>
        /// バックアップリスト項目状態を更新するためのタイマー
        /// </summary>
        private ReactiveTimer _timer = null;    // インスタンスを保持しないとガベージコレクタに消されてしまう

        /// <summary>
        /// タブ名
        /// </summary>
        public string TabTitle
        {
            // The label is fixed and does not depend on any setting or state.
            get => "バックアップ設定";
        }

        /// <summary>
        /// ダイアログサービス
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// バックアップ先一覧
        /// </summary>
        public ReadOnlyReactiveCollection<BackupListItemViewModel> BackupList
        {
            // Each read builds a new read-only collection that mirrors _backupListItem, wrapping
            // every model in a BackupListItemViewModel that receives the injected model and dialog
            // service. Later adds and removes on _backupListItem flow into that collection. Two
            // reads return two separate collections.
            get => _backupListItem.ToReadOnlyReactiveCollection(x => new BackupListItemViewModel(x, this.InjectionModel, this.DialogService));
        }

        /// <summary>
        /// リージョンマネージャー
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// WebView2環境とViewModelを分離させるために使用
        /// </summary>
        [Dependency]
        public IContainerProvider ContainerProvider { get; set; }

        /// <summary>
        /// 依存性注入モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// モーダルメニュー用デリゲートモデル
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        /// <summary>
        /// LoadedEvent
        /// </summary>
        public DelegateCommand LoadedCommand { get; }

        /// <summary>
        /// 初回自動ダイアリーバックアップを有効化する
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackup { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 操作を可能にするかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableControl { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 自動ダイアリーバックアップの時刻を有効化する
        /// </summary>
        public ReactiveProperty<bool> IsAutoBackupDairy { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// バックアップを行う曜日群
        /// </summary>
        public ReactiveProperty<List<bool>> IsEnableBackupTimingOnWeekList { get; set; } = new ReactiveProperty<List<bool>>();

        /// <summary>
        /// 自動バックアップ休止タイミングを有効化する
        /// </summary>
        public ReactiveProperty<bool> IsEnableBackupPause { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 選択された時間
        /// </summary>
        public ReactiveProperty<TimeSpan> SelectedBackupTime { get; set; } = new ReactiveProperty<TimeSpan>();

        /// <summary>
        /// バックアップ休止タイミング 開始日時
        /// </summary>
        public ReactiveProperty<TimeSpan> BackupPauseTimingStart { get; set; } = new ReactiveProperty<TimeSpan>();

        /// <summary>
        /// バックアップ休止タイミング 終了日時
        /// </summary>
        public ReactiveProperty<TimeSpan> BackupPauseTimingEnd { get; set; } = new ReactiveProperty<TimeSpan>();

        /// <summary>
        /// 差分比較バックアップを行うかどうか
        /// </summary>
        public ReactiveProperty<bool> IsEnableCompareBackup { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 差分比較バックアップ時、バックアップ済みだが削除されたファイルの削除
        /// </summary>
        public ReactiveProperty<bool> IsEnableCompareDelete { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 自動バックアップのたびに削除
        /// </summary>
        public ReactiveProperty<bool> IsDiffDeleteEachAutoBackup { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// バックアップ先フォルダのパス
        /// </summary>
        public ReactiveProperty<string> BackupDestFolderPath { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// 拡張子の除外リスト
        /// </summary>
        public ReactiveProperty<List<string>> ExtensionExclusionList { get; set; } = new ReactiveProperty<List<string>>();

        /// <summary>
        /// 隠しファイル・ディレクトリもアップロードする
        /// </summary>
        public ReactiveProperty<bool> IsEnableHiddenObjectUpload { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// バックアップタイミングをクリックした
        /// </summary>
        public ReactiveCommand OnClickBackupTimingCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// バックアップ対象追加をクリックした
        /// </summary>
        public ReactiveCommand OnClickAddBackupSourceCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// バックアップ先変更をクリックした
        /// </summary>
        public ReactiveCommand OnClickChangeDestinationCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 除外拡張子設定をクリックした
        /// </summary>
        public ReactiveCommand OnClickSettingExclusionExtensionCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 差分比較設定をクリックした
        /// </summary>
        public ReactiveCommand OnClickSettingDifferenceComparisonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ロード中かどうか
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// 元に戻すを押した
        /// </summary>
        private bool _isUndo = false;

        /// <summary>
        /// QuotaがActiveに推移したときに発火するイベント
        /// </summary>
        public event EventHandler IsActiveChanged = null;

        /// <summary>
        /// Backing field for IsActive; it is changed only through SetProperty so that the change
        /// callback runs.
        /// </summary>
        private bool _isActive = false;

        public bool IsActive
        {
            get => this._isActive;
            // SetProperty calls _RaiseIsActiveChanged only when the value actually changes, so
            // setting true twice in a row loads the settings and starts the timer once.
            set => SetProperty(ref this._isActive, value, this._RaiseIsActiveChanged);
        }

        /// <summary>
        /// バックアップの情報を持つ内部モデル
        /// </summary>
        private BackupPreferenceModel _model = new BackupPreferenceModel();

        // 初期化子
        public BackupPreferenceViewModel()
        {
            // ReactiveProperty sends its current value to a new subscriber, so
            // _UpdateIsEnableBackup runs here once with false. The [Dependency] properties cannot
            // be injected before the constructor finishes, so its InjectionModel null check turns
            // that first call into a no-op.
            IsEnableBackup.Subscribe(x => this._UpdateIsEnableBackup(x));

            // Each button command runs its own handler. All five handlers repeat the same
            // source-status check before opening their modal.
            OnClickBackupTimingCommand.Subscribe(_ => this._OnClickBackupTimingAction());
            OnClickAddBackupSourceCommand.Subscribe(_ => this._OnClickAddBackupSourceAction());
            OnClickChangeDestinationCommand.Subscribe(_ => this._OnClickChangeDestinationAction());
            OnClickSettingExclusionExtensionCommand.Subscribe(_ => this._OnClickSettingExclusionExtensionAction());
            OnClickSettingDifferenceComparisonCommand.Subscribe(_ => this._OnClickSettingDifferenceComparisonAction());

            // Starts empty; entries are added and removed only by _UpdateBackupPreferenceView.
            _backupListItem = new ObservableCollection<BackupListItemModel>();
            _timer = new ReactiveTimer(TimeSpan.FromSeconds(1));    // UIのリストにバックアップ対象の状態を表示するために1秒おきにアップデートする
            // The timer is created stopped, so ticks begin only when _RaiseIsActiveChanged starts
            // it after the tab becomes active.
            _timer.Subscribe(_ => this._UpdateAutoBackupListStatuses());
        }

        /// <summary>
        /// LoadedEvent
        /// </summary>
        private void _OnLoadedAction()
        {

        }

        /// <summary>
        /// QuotaがActiveに推移したときに発火するイベント
        /// </summary>
        private void _OnActiveChanged()
        {
            // Listeners hear about activation only after this view model has finished its own
            // activation work.
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// アクティブになったら設定を読み込み、一覧の状態更新を始める。非アクティブになったら止める
        /// </summary>
        protected void _RaiseIsActiveChanged()
        {
            // Activation reloads the settings before enabling controls and starting the timer, so
            // the first tick compares against an up-to-date list.
            if (IsActive)
            {
                this._UpdateBackupPreferenceView();
                // A button handler that opened a modal leaves this false; activation always turns
                // the controls back on.
                this.IsEnableControl.Value = true;
                _timer.Start();
            }
            else
            {
                // Deactivation only stops the timer; the loaded values and the list stay as they
                // were until the next activation.
                _timer.Stop();
            }
            // Raised after the timer has been started or stopped.
            this._OnActiveChanged();
        }

        /// <summary>
        /// バックアップ設定モデルを取得する
        /// </summary>
        /// <returns></returns>
        private BackupSettingModel _GetBackupSetting()
        {
            // Reads the account's backup settings. When the file is missing or MessagePack cannot
            // deserialize it, the method shows a file-open error, writes a default
            // BackupSettingModel and loads again, so the caller gets a model in both cases. Any
            // other exception, including one thrown while writing or re-reading the default, is
            // logged by the outer catch and rethrown.
            try
            {
                BackupSettingModel backupSettingModel = new BackupSettingModel();
                BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                try
                {
                    // Every load and save of backup settings in this class passes the current
                    // account id.
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    // The user sees the error dialog even though the method then recovers and
                    // returns normally.
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_GetBackupSetting");
                    // メッセージを設定する
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);

                    // 例外が起こったら初期化ファイルを作る
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);

                    // 読み込みをやりなおす
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (MessagePackSerializationException e)
                {
                    // A file that fails to deserialize is handled like a missing one: it is
                    // overwritten with defaults, and whatever it held is discarded.
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_GetBackupSetting");
                    // メッセージを設定する
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);

                    // 例外が起こったら初期化ファイルを作る
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);

                    // 読み込みをやりなおす
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (Exception)
                {
                    // Other failures skip the recovery and go to the outer catch, which logs them
                    // before rethrowing.
                    throw;
                }

                return backupSettingModel;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_GetBackupSetting");
                throw;
            }
        }

        /// <summary>
        /// 接続設定モデルを取得する
        /// </summary>
        /// <returns></returns>
        private CipheredConnectSettingModel _GetConnectionSetting()
        {
            // Loads the connection settings, passing an empty string where backup settings pass an
            // account id. On a missing file or a MessagePack failure, it adds one account entry
            // for the current account id, saves the result and returns that model without reading
            // it back. Any other exception is logged and rethrown.
            try
            {
                CipheredConnectSettingModelRepository repository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                CipheredAccountConnectSettingModel accountSetting = new CipheredAccountConnectSettingModel();
                CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
                try
                {
                    // 設定を読み込み
                    connectSetting = repository.LoadDefault("");
                }
                catch (FileNotExistException e)
                {
                    // ログ出力
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_GetConnectionSetting");

                    // 初期化を行う
                    accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    // The entry goes into the model created at the top of the method, because the
                    // failed load never assigned connectSetting.
                    connectSetting.Models.Add(accountSetting);
                    repository.SaveDefault(connectSetting, "");
                }
                catch (MessagePackSerializationException e)
                {
                    // ログ出力
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_GetConnectionSetting");

                    // 初期化を行う
                    accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountSetting);
                    repository.SaveDefault(connectSetting, "");
                }
                catch (Exception)
                {
                    throw;
                }

                return connectSetting;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_GetConnectionSetting");
                throw;
            }
        }

        /// <summary>
        /// サービスの状態確認と処理
        /// </summary>
        private void _CheckServiceState()
        {
            // Called from the handlers' catch blocks. If the service managed by
            // AppServiceController is registered but not running, it is started; an unregistered
            // service is left alone. InvalidOperationException and Win32Exception are logged and
            // swallowed, but other exception types still propagate.
            try
            {
                AppServiceController serviceController = new AppServiceController();
                if (serviceController.IsRegisteredService())
                {
                    if (!serviceController.IsRunning())
                    {
                        // サービスが起動していないなら立ち上げる
                        serviceController.Start();
                    }
                }
                else
                {
                    // サービス未登録時
                }
            }
            catch (System.InvalidOperationException e)
            {
                LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_CheckServiceState");
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_CheckServiceState");
            }
        }

        /// <summary>
        /// 自動バックアップを有効化するかどうか変更
        /// </summary>
        /// <param name="value">値</param>
        private async void _UpdateIsEnableBackup(bool value)
        {
            // Runs on every change of IsEnableBackup, including changes made by this class. It is
            // async void, so nothing waits for it, and its failures are handled by the catches
            // inside.
            if (InjectionModel != null)
            {
                try
                {
                    // If the service is not reported as running, the method returns before saving
                    // anything and leaves the toggle where the user put it.
                    if (!AppServiceControllerHelper.IsRunning(InjectionModel, this.DialogService, this.RegionManager))
                    {
                        return;
                    }

                    // Values written by _UpdateBackupPreferenceView (_isLoading) or by the revert
                    // steps below (_isUndo) arrive here too. Returning keeps them from being
                    // validated and saved a second time.
                    if (_isLoading || _isUndo)
                    {
                        return;
                    }

                    MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                    BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    BackupSettingModel backupSettingModel = this._GetBackupSetting();
                    // All source statuses are requested at once and awaited together. An empty
                    // BackupSourceList gives an empty results array, and All over an empty array
                    // is true, so having no sources still passes this gate.
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);

                    // 全部のバックアップ対象の状態が正常な場合のみアクセス可
                    MessagesForUsers? msg = null;
                    // For example, statuses [None, None] pass, while [None, any other code] go to
                    // the else branch, which shows a generic error and reverts the toggle.
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        // エラー項目があればまとめて返す
                        try
                        {
                            // Only turning backup on is validated. The checks run in order:
                            // destination blank and no sources, destination blank, no sources,
                            // then whether the destination exists on the server. The first check
                            // that matches sets msg.
                            if (value)
                            {
                                // 初回判定
                                if (string.IsNullOrWhiteSpace(backupSettingModel.BackupDestObjectPath) && (backupSettingModel.BackupSourceList == null || !backupSettingModel.BackupSourceList.Any()))
                                {
                                    // 保存先とバックアップ元ともにエラーの場合
                                    msg = MessagesForUsers.E_PROF0100_120001__バックアップエラー__バックアップ先とバックアップ元のフォルダの指定が不正もしくは削除済;
                                }
                                else if (string.IsNullOrWhiteSpace(backupSettingModel.BackupDestObjectPath))
                                {
                                    // 保存先がエラーの場合
                                    msg = MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済;
                                }
                                else if (backupSettingModel.BackupSourceList == null || !backupSettingModel.BackupSourceList.Any())
                                {
                                    // バックアップ元がエラーの場合
                                    msg = MessagesForUsers.E_PROF0100_120002__バックアップエラー__バックアップ元のフォルダの指定が不正もしくは削除済;
                                }

                                // バックアップ先エラーチェック
                                else if (!string.IsNullOrWhiteSpace(backupSettingModel.BackupDestObjectPath))
                                {
                                    // The destination is looked up by BackupDestObjectId inside
                                    // CommonUtil.ExecuteApiWithRetryAsync. The returned detail is
                                    // never examined; only whether the wrapped call ends in an
                                    // exception matters.
                                    try
                                    {
                                        await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                                        {
                                            var fileDetailRepository = new FetchFileDetailRepository();
                                            var fileDetail = await fileDetailRepository.GetClient(InjectionModel.InternetProtocol).GetAsync(InjectionModel, backupSettingModel.BackupDestObjectId);
                                        });
                                    }
                                    catch (ApiErrorException ex)
                                    {
                                        LogSingleton.Instance.Error(ex, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateIsEnableBackup");
                                        // Every HTTP status and XFBS error code, like any other
                                        // exception below, maps to the same invalid-or-deleted
                                        // destination message, so the user sees one message
                                        // whatever made the lookup fail.
                                        HttpStatusCode statusCode = ex.StatusCode;
                                        switch (statusCode)
                                        {
                                            case HttpStatusCode.Conflict:
                                                XFBSErrorCode xfbsErrorCode = ex.XFBSErrorCode;
                                                switch (xfbsErrorCode)
                                                {
                                                    case XFBSErrorCode._19_ExistenceIsimpossible:
                                                        if (CoreConstFactory.Const.APP_MODE == AppMode.Expert)
                                                        {
                                                            msg = MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済;
                                                        }
                                                        else
                                                        {
                                                            msg = MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済;
                                                        }
                                                        break;
                                                    default:
                                                        msg = MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済;
                                                        break;
                                                }
                                                break;
                                            default:
                                                msg = MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済;
                                                break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogSingleton.Instance.Error(ex, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateIsEnableBackup");
                                        msg = MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済;
                                    }

                                    // The setting is saved only when the destination lookup raised
                                    // nothing; otherwise msg drives the revert below.
                                    if (msg == null)
                                    {
                                        backupSettingModel.IsEnableAutoBackup = value;
                                        backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);
                                        // _model holds the last value actually saved, and the
                                        // error paths below put the toggle back to it.
                                        _model.IsEnableBackup = value;
                                    }
                                }
                                else
                                {
                                    // 条件がそろっていればバックアップ処理の書き込み
                                    backupSettingModel.IsEnableAutoBackup = value;
                                    backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);
                                    _model.IsEnableBackup = value;
                                }
                            }
                            else
                            {
                                // 下げる動作のときはメッセージ出さない
                                backupSettingModel.IsEnableAutoBackup = value;
                                // Turning backup off is saved straight away, with no
                                // status-independent checks and no message.
                                backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);
                                _model.IsEnableBackup = value;
                            }

                            // メッセージがあればPopupしてトグルを戻す
                            if (msg != null)
                            {
                                // On a validation failure, the user sees the chosen message first;
                                // then the file is saved with auto backup off and the toggle is
                                // set to match.
                                messageDialogController.ShowDialogAndWriteLog(this.DialogService, msg.Value);

                                // 元に戻すを押したときのように動作する
                                this._isUndo = true;
                                // The file is forced to false rather than to the earlier value, so
                                // a failed attempt to enable always leaves auto backup disabled on
                                // disk.
                                backupSettingModel.IsEnableAutoBackup = false;
                                backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);
                                // This assignment re-enters _UpdateIsEnableBackup synchronously
                                // through the subscription. _isUndo is true at that moment, so the
                                // nested call returns without saving.
                                IsEnableBackup.Value = backupSettingModel.IsEnableAutoBackup;
                                // The flag is cleared right away so that the user's next change is
                                // handled normally.
                                this._isUndo = false;
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            // An unexpected failure during validation or saving shows a generic
                            // system error and puts the toggle back to the last saved value, again
                            // guarded by _isUndo so the revert is not saved.
                            LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateIsEnableBackup");
                            messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);

                            // 元に戻すを押したときのように動作する
                            this._isUndo = true;
                            IsEnableBackup.Value = _model.IsEnableBackup;
                            this._isUndo = false;
                        }
                    }
                    else
                    {
                        // At least one source reported a status other than None, so the change is
                        // refused. The toggle reverts to _model.IsEnableBackup without writing the
                        // file.
                        messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);

                        // 元に戻すを押したときのように動作する
                        this._isUndo = true;
                        IsEnableBackup.Value = _model.IsEnableBackup;
                        this._isUndo = false;
                    }
                }
                catch (Exception e)
                {
                    // Failures outside the guarded block, such as reading settings or querying
                    // statuses, are only logged and leave the toggle where the user put it. The
                    // service is then checked and started if it is stopped.
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateIsEnableBackup");
                    this._CheckServiceState();
                }
            }
        }

        /// <summary>
        /// バックアップタイミングをクリックした
        /// </summary>
        private async void _OnClickBackupTimingAction()
        {
            // The modal opens only when every backup source reports None, and an empty source list
            // passes. Otherwise a generic error dialog is shown and nothing opens.
            if (InjectionModel != null)
            {
                try
                {
                    BackupSettingModel backupSettingModel = this._GetBackupSetting();
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);

                    // 全部のバックアップ対象の状態が正常な場合のみアクセス可
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        // Controls are disabled before RequestNavigate loads
                        // BackupTimingPreferenceView into "ModalRegion". They stay disabled until
                        // the CloseModalDelegate set here, _OnCloseBackupTimingModalAction, is
                        // invoked.
                        ModalDelegateModel.ModalDelegate(true);
                        ModalDelegateModel.CloseModalDelegate = this._OnCloseBackupTimingModalAction;
                        this.IsEnableControl.Value = false;
                        RegionManager.RequestNavigate("ModalRegion", "BackupTimingPreferenceView");
                    }
                    else
                    {
                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from reading settings or querying statuses are logged without a
                    // dialog, and then the service state is checked.
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_OnClickBackupTimingAction");
                    this._CheckServiceState();
                }
            }
        }

        /// <summary>
        /// バックアップ先変更をクリックした
        /// </summary>
        private async void _OnClickChangeDestinationAction()
        {
            // Uses the same gate and error handling as _OnClickBackupTimingAction; on success it
            // shows BackupDestinationPreferenceView as the modal.
            if (InjectionModel != null)
            {
                try
                {
                    BackupSettingModel backupSettingModel = this._GetBackupSetting();
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);

                    // 全部のバックアップ対象の状態が正常な場合のみアクセス可
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        ModalDelegateModel.ModalDelegate(true);
                        // Each handler overwrites CloseModalDelegate with its own close action, so
                        // the delegate holds only the action of the most recently opened modal.
                        ModalDelegateModel.CloseModalDelegate = this._OnCloseChangeDestinationModalAction;
                        this.IsEnableControl.Value = false;
                        RegionManager.RequestNavigate("ModalRegion", "BackupDestinationPreferenceView");
                    }
                    else
                    {
                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    }
                }
                catch (Exception e)
                {
                    // Only logged and followed by a service check; the controls stay enabled
                    // because the failure happens before IsEnableControl is set to false.
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_OnClickChangeDestinationAction");
                    this._CheckServiceState();
                }
            }
        }

        /// <summary>
        /// バックアップ対象追加をクリックした
        /// </summary>
        private async void _OnClickAddBackupSourceAction()
        {
            // Uses the same status gate as the other buttons; on success it shows
            // BackupSourcePreferenceView, whose close action reloads the list so that new sources
            // appear.
            if (InjectionModel != null)
            {
                try
                {
                    BackupSettingModel backupSettingModel = this._GetBackupSetting();
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);

                    // 全部のバックアップ対象の状態が正常な場合のみアクセス可
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        ModalDelegateModel.ModalDelegate(true);
                        // The close action reloads the view, and that reload adds any source whose
                        // ClientAutoBackupId is not yet in _backupListItem.
                        ModalDelegateModel.CloseModalDelegate = this._OnCloseAddBackupSourceModalAction;
                        this.IsEnableControl.Value = false;
                        RegionManager.RequestNavigate("ModalRegion", "BackupSourcePreferenceView");
                    }
                    else
                    {
                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_OnClickAddBackupSourceAction");
                    this._CheckServiceState();
                }
            }
        }

        /// <summary>
        /// 除外拡張子設定をクリックした
        /// </summary>
        private async void _OnClickSettingExclusionExtensionAction()
        {
            // Uses the same status gate as the other buttons; on success it shows
            // ExtensionExclusionPreferenceView.
            if (InjectionModel != null)
            {
                try
                {
                    BackupSettingModel backupSettingModel = this._GetBackupSetting();
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);

                    // 全部のバックアップ対象の状態が正常な場合のみアクセス可
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        ModalDelegateModel.ModalDelegate(true);
                        // ExtensionExclusionList is refreshed from the file only when this close
                        // action runs _UpdateBackupPreferenceView.
                        ModalDelegateModel.CloseModalDelegate = this._OnCloseExclusionExtensionModalAction;
                        this.IsEnableControl.Value = false;
                        RegionManager.RequestNavigate("ModalRegion", "ExtensionExclusionPreferenceView");
                    }
                    else
                    {
                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_OnClickSettingExclusionExtensionAction");
                    this._CheckServiceState();
                }
            }
        }

        /// <summary>
        /// バックアップタイミングのモーダルが閉じたときのアクション
        /// </summary>
        private void _OnCloseBackupTimingModalAction()
        {
            // The view is reloaded before controls are re-enabled, so the controls come back only
            // after they show what the modal wrote to the file.
            _UpdateBackupPreferenceView();
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// バックアップ先変更のモーダルが閉じたときのアクション
        /// </summary>
        private void _OnCloseChangeDestinationModalAction()
        {
            // Picks up the new destination path from the file before the controls are re-enabled.
            _UpdateBackupPreferenceView();
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// 拡張子除外設定のモーダルが閉じたときのアクション
        /// </summary>
        private void _OnCloseExclusionExtensionModalAction()
        {
            // Picks up the new exclusion list from the file before the controls are re-enabled.
            _UpdateBackupPreferenceView();
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// バックアップ対象追加のモーダルが閉じたときのアクション
        /// </summary>
        private void _OnCloseAddBackupSourceModalAction()
        {
            // Picks up added sources and removes deleted ones through the list sync in
            // _UpdateBackupPreferenceView.
            _UpdateBackupPreferenceView();
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// 差分比較設定をクリックした
        /// </summary>
        private async void _OnClickSettingDifferenceComparisonAction()
        {
            // Uses the same status gate as the other buttons; on success it shows
            // DifferenceComparisonView, whose close action reloads the comparison flags.
            if (InjectionModel != null)
            {
                try
                {
                    BackupSettingModel backupSettingModel = this._GetBackupSetting();
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);

                    // 全部のバックアップ対象の状態が正常な場合のみアクセス可
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        ModalDelegateModel.ModalDelegate(true);
                        // Set before navigation so that the close action is already in place when
                        // DifferenceComparisonView loads.
                        ModalDelegateModel.CloseModalDelegate = this._OnCloseDifferenceComparisonModalAction;
                        this.IsEnableControl.Value = false;
                        RegionManager.RequestNavigate("ModalRegion", "DifferenceComparisonView");
                    }
                    else
                    {
                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        messageDialogController.ShowDialogAndWriteLog(this.DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_OnClickSettingDifferenceComparisonAction");
                    this._CheckServiceState();
                }
            }
        }

        /// <summary>
        /// 差分比較のモーダルが閉じたときのアクション
        /// </summary>
        private void _OnCloseDifferenceComparisonModalAction()
        {
            // Reloads IsEnableCompareBackup, IsEnableCompareDelete and IsDiffDeleteEachAutoBackup
            // from the file before the controls are re-enabled.
            _UpdateBackupPreferenceView();
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// バックアップリストの状態を更新
        /// </summary>
        private void _UpdateAutoBackupListStatuses()
        {
			// Runs on each timer tick. A missing or corrupt file is replaced by defaults without a
			// dialog, and the method then continues with the still-new newBackupSettingModel. Any
			// other exception is logged and ends this tick early.
			BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
			BackupSettingModel newBackupSettingModel = new BackupSettingModel();
			try
			{
                try
                {
                    newBackupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateAutoBackupListStatuses");
                    // No dialog is shown here, so a bad file found on a tick produces only a log
                    // entry before it is replaced.
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateAutoBackupListStatuses");
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
			catch (Exception e)
			{
				LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateAutoBackupListStatuses");
				return;
			}

            // Only the counts are compared. For example, if the file has 3 sources and the list
            // has 2, the full reload runs and adds the missing one. A source replaced by a
            // different one keeps the counts equal and is not picked up on this tick.
            if (newBackupSettingModel.BackupSourceList.Count != _backupListItem.Count)
            {
                // リストの数が変わっていたら、設定ファイルからアップデートをやっておく
                this._UpdateBackupPreferenceView();
            }

            // 新しい設定があったらとりあえずリストを作り直す、とやっているのでMemory Leakが起こるかも
            var listItemList = _backupListItem.ToList();
            // ForEach with an async lambda starts each item's Update without waiting, so the tick
            // returns before the updates finish. The list is copied with ToList first, so the loop
            // does not enumerate _backupListItem itself.
            listItemList.ForEach(async x => await x.Update());

            // Leakを必要最小限に抑えるために、ガベージコレクタを起動する
            GC.Collect();
        }

        /// <summary>
        /// 設定を更新する
        /// </summary>
        private void _UpdateBackupPreferenceView()
        {
            // Copies the file's settings into every bound property and reconciles _backupListItem
            // with it. On a missing or corrupt file, it shows the file-open error, writes defaults
            // and returns, so the properties keep their old values until the next reload. Other
            // exceptions are logged and rethrown.
            BackupSettingModel backupSettingModel = new BackupSettingModel();
            MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
            BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            try
            {
                try
                {
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateBackupPreferenceView");

                    // 例外が起こったらポップアップを発生して初期化ファイルを作るメソッド
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                    // Returning here skips both the property assignments and the list sync.
                    return;
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateBackupPreferenceView");

                    // 例外が起こったらポップアップを発生して初期化ファイルを作るメソッド
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                    return;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e, ".\\GalmeRen\\UserControls\\Preference\\ViewModels\\BackupPreferenceViewModel.cs", "_UpdateBackupPreferenceView");
                throw;
            }

            // ロード後の値書き換わり動作を起こさないためにフラグを入れる
            _isLoading = true;

            // VMへ反映
            _model.IsEnableBackup = backupSettingModel.IsEnableAutoBackup;
            // When this value changes, the subscription runs _UpdateIsEnableBackup, but _isLoading
            // makes it return before saving, so loading never writes the file back.
            IsEnableBackup.Value = _model.IsEnableBackup;
            // True only for AutoBackupTiming.Daily; any other timing shows as false.
            IsAutoBackupDairy.Value = backupSettingModel.AutoBackupTiming == AutoBackupTiming.Daily;
            // ToList gives the view a new list instance rather than the settings model's own
            // collection.
            IsEnableBackupTimingOnWeekList.Value = backupSettingModel.IsEnableBackupTimingOnWeekList.ToList();
            IsEnableBackupPause.Value = backupSettingModel.IsEnableBackupPause;
            SelectedBackupTime.Value = backupSettingModel.BackupTimingTime;
            BackupPauseTimingStart.Value = backupSettingModel.BackupPauseTimingStartTime;
            BackupPauseTimingEnd.Value = backupSettingModel.BackupPauseTimingEndTime;
            IsEnableCompareBackup.Value = backupSettingModel.IsEnableDiffCompareUpload;
            IsEnableCompareDelete.Value = backupSettingModel.IsEnableDiffCompareDelete;
            // True only when DiffDeleteTiming is AutoBackup; every other mode shows as false.
            IsDiffDeleteEachAutoBackup.Value = backupSettingModel.DiffDeleteTiming == DiffDeleteTimingMode.AutoBackup;
            BackupDestFolderPath.Value = backupSettingModel.BackupDestObjectPath;
            ExtensionExclusionList.Value = backupSettingModel.ExcludeExtensionList.ToList();
            IsEnableHiddenObjectUpload.Value = backupSettingModel.CanBackupHideFileSystemObject;

            // フラグを戻す
            _isLoading = false;

            // バックアップ先リストの表示設定
            if (this.InjectionModel != null)
            {
                // The list sync runs only when InjectionModel is set and the file has a source
                // list; a null list leaves the existing items unchanged.
                if (backupSettingModel.BackupSourceList != null)
                {
                    foreach (var backupSource in backupSettingModel.BackupSourceList)
                    {
                        // Items are matched by ClientAutoBackupId. An existing item with the same
                        // id is kept as is, even if its path or folder flag changed in the file.
                        if (!_backupListItem.Any(x => x.ClientAutoBackupId == backupSource.ClientAutoBackupId))
                        {
                            // Trailing backslashes are trimmed from the path, so "C:\Data\" is
                            // stored as "C:\Data".
                            _backupListItem.Add(new BackupListItemModel(backupSource.BackupSourceFolderFullPath.TrimEnd('\\'), backupSource.IsEnableDirectlyUnderTheFolder, backupSource.ClientAutoBackupId, ""));
                        }
                    }

                    // 設定リストと一致しないアイテムを削除する
                    var removeList = new List<BackupListItemModel>();
                    // Items to remove are collected first, because removing from an
                    // ObservableCollection while enumerating it throws InvalidOperationException.
                    foreach (var listItem in _backupListItem)
                    {
                        if (!backupSettingModel.BackupSourceList.Any(x => x.ClientAutoBackupId == listItem.ClientAutoBackupId))
                        {
                            removeList.Add(listItem);
                        }
                    }
                    // Removal follows the additions, so afterwards the list holds at most one item
                    // per id, and only ids present in the file.
                    removeList.ForEach(x => _backupListItem.Remove(x));
                }
            }
        }

        /// <summary>
        /// 後片付け
        /// </summary>
        public void Dispose()
        {
            // Disposes the bound reactive properties, which completes them and ends their
            // subscriptions, including the one that calls _UpdateIsEnableBackup. It also disposes
            // two of the commands.
            this.IsEnableBackup.Dispose();
            this.IsEnableControl.Dispose();
            this.IsEnableHiddenObjectUpload.Dispose();

            this.IsAutoBackupDairy.Dispose();
            this.IsEnableBackupTimingOnWeekList.Dispose();
            this.IsEnableBackupPause.Dispose();
            this.SelectedBackupTime.Dispose();
            this.BackupPauseTimingStart.Dispose();
            this.BackupPauseTimingEnd.Dispose();

            this.IsEnableCompareBackup.Dispose();
            this.IsEnableCompareDelete.Dispose();
            this.IsDiffDeleteEachAutoBackup.Dispose();
            this.BackupDestFolderPath.Dispose();
            
            this.OnClickChangeDestinationCommand.Dispose();
            this.OnClickSettingDifferenceComparisonCommand.Dispose();
        }

        public bool PersistInHistory()
        {
            // Returning false tells Prism's navigation journal not to keep this view in its back
            // and forward history.
            return false;
        }
    }
}
