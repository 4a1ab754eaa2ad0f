/*
 * Main window view model whose constructor starts periodic checks on the WPF dispatcher: an hourly
 * event-controller task, a one-minute service notification poll, a one-second poll for correction,
 * backup and mail errors, a 15-minute sync-folder notice fetch, and an hourly company-setting
 * refresh chosen by application mode. Results reach the user as toasts built from InjectionModel
 * and RegionManager, which Unity sets after construction; the checks return early while
 * InjectionModel is null. The load command hands those services to the event controller. A
 * power-mode handler exits on suspend and, on resume, checks missed backups and the login session.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.Const;
using GalmeRen.Controllers.MainWindow;
using GalmeRen.Controllers.Service;
using GalmeRen.Controllers.Toast;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.AppRestart;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.MainMenu.ViewModels;
using GalmeRen.Utils;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Toasts;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using MessagePack;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Unity;
using Socket = GalmeRen.API.Repositories.Authentication.LoginSessionCheckClient;

namespace GalmeRen.ViewModels
{
    /// <summary>
    /// Owns the timers, the modal state and the power-mode subscription for the main window;
    /// Dispose must be called so the static SystemEvents handler does not keep this instance alive.
    /// </summary>
    public class MainWindowViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// モーダル表示時のコールバックデリゲートスペース
        /// </summary>
        private ModalDelegateModel _ModalDelegateModel { get; set; }

        /// <summary>
        /// アプリケーション情報のデータ
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// 各ウィンドウコントロールコールバックデリゲートスペース
        /// </summary>
        private GalmeRen.Models.UpdateWindowsControlDelegateModel _UpdateControlDelegateModel { get; set; }

        /// <summary>
        /// ダイアログサービス
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// リージョンマネージャ
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Backing model that receives the modal visibility mirrored from IsVisibleModal by the
        /// constructor's subscription.
        /// </summary>
        private MainWindowModel _model = new MainWindowModel();

        /// <summary>
        /// バインド項目 タイトルバー名称
        /// </summary>
        private string _title = GalmeRen.Const.UiConstFactory.Const.APPLICATION_NAME;
        /// <summary>
        /// バインド項目 タイトルバー名称
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// バインド項目 モーダル表示有無
        /// </summary>
        public ReactiveProperty<bool> IsVisibleModal { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Starts as null and is only changed through the MainMenuViewModel setter, which raises
        /// change notification for the binding.
        /// </summary>
        private MainMenuViewModel _mainMenu = null;

        /// <summary>
        /// バインド項目 メインメニュー
        /// </summary>
        public MainMenuViewModel MainMenuViewModel
        {
            get { return _mainMenu; }
            set { SetProperty(ref _mainMenu, value); }
        }

        /// <summary>
        /// バインド項目 ロード処理コマンド
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 1時間ごとの処理タイマーのインターバル設定
        /// </summary>
        private readonly TimeSpan _TIMER_INTERVAL_HOURLY = new TimeSpan(1, 0, 0);

        /// <summary>
        /// サービスチェックのインターバル設定
        /// </summary>
        private readonly TimeSpan _SERVICE_TIMER_INTERVAL = new TimeSpan(0, 1, 0);

        /// <summary>
        /// バックアップ結果確認のインターバル設定
        /// </summary>
        private readonly TimeSpan _BACKUP_RESULT_TIMER_INTERVAL = new TimeSpan(0, 0, 1);

        /// <summary>
        /// フォルダ共有の同期情報確認のインターバル設定
        /// </summary>
        private readonly TimeSpan _SYNCFOLDER_NOTICE_TIMER_INTERVAL = new TimeSpan(0, 15, 0);

        /// <summary>
        /// イベントコントローラー
        /// </summary>
        private MainWindowEventController _mainWindowEventController = new MainWindowEventController();

        /// <summary>
        /// Guards the one-time hand-off in _OnLoadedAction, since the load command can fire more
        /// than once.
        /// </summary>
        private bool _isNotInitialShow = false;

        /// <summary>
        /// Stays false until a backup error fetch completes without an exception, so the first
        /// successful fetch is read but not shown.
        /// </summary>
        private bool _isNotFirstCheckBackupError = false;
        /// <summary>
        /// Suffix appended after the notification time for the two automatic-backup-skipped
        /// messages, so the final text reads message, then date and time, then this sentence.
        /// </summary>
        public readonly string E_msg = "の自動バックアップが行えませんでした。\n詳細についてバックアップ履歴画面をご確認ください。";

        /// <summary>
        /// Both delegate models are shared objects: the constructor stores them and writes
        /// callbacks into them so other components can open or close the modal and request a window
        /// refresh through this instance.
        /// </summary>
        public MainWindowViewModel(ModalDelegateModel modalDelegateModel, UpdateWindowsControlDelegateModel updateControlDelegateModel)
        {
            // Every change to IsVisibleModal is copied to _model, so _model always follows the
            // bound value.
            this.IsVisibleModal.Subscribe(_ => this._model.IsVisibleModal = _);

            // Runs the load steps first so the event controller has its services before the OEM
            // refresh runs.
            this.OnLoadedCommand.Subscribe(() =>
            {
                this._OnLoadedAction();
                this._UpdateWindowsControlAction();
            });

            //モーダルデリゲート初期化
            this._ModalDelegateModel = modalDelegateModel;
            // Callers of ModalDelegate end up in _ControlModal, which sets the bound visibility
            // and runs any close callback.
            this._ModalDelegateModel.ModalDelegate = new GalmeRen.Utils.Delegates.ModalDelegate(this._ControlModal);

            //ウィンドウコントロールデリゲートの初期化
            this._UpdateControlDelegateModel = updateControlDelegateModel;
            // Lets other components trigger the same refresh the load command performs, which only
            // does work in OEM mode.
            this._UpdateControlDelegateModel.UpdateWindowsControlAction = new Action(() => this._UpdateWindowsControlAction());

            //1時間ごとに走らせる処理タイマーの初期化
            DispatcherTimer hourlyTimer = new DispatcherTimer();
            // Interval is one hour (1, 0, 0), so the first tick happens an hour after
            // construction, not at once.
            hourlyTimer.Interval = this._TIMER_INTERVAL_HOURLY;
            // The event controller is called directly; its DialogService and InjectionModel are
            // only set later in _OnLoadedAction, so ticks before load see them unset.
            hourlyTimer.Tick += new EventHandler(this._mainWindowEventController.HourlyExecEventAction);
            hourlyTimer.Start();

            //サービス起動中か確認するタイマーの初期化
            DispatcherTimer serviceTimer = new DispatcherTimer();
            serviceTimer.Interval = this._SERVICE_TIMER_INTERVAL;
            // Ticks every minute; each tick starts a new asynchronous _CheckService without
            // waiting for the previous one to finish.
            serviceTimer.Tick += (sender, args) =>
            {
                this._CheckService();
            };
            serviceTimer.Start();

            //バックアップ結果確認タイマーの初期化
            DispatcherTimer backupResultTimer = new DispatcherTimer();
            backupResultTimer.Interval = this._BACKUP_RESULT_TIMER_INTERVAL;
            // Ticks every second and starts both error checks in turn; neither is awaited, so a
            // slow service call can overlap the next tick.
            backupResultTimer.Tick += (sender, args) =>
            {
                this._CheckBackupError();
                this._CheckMailSendError();
            };
            backupResultTimer.Start();

            //最新フォルダ同期情報を確認するタイマーの初期化
            DispatcherTimer getSyncFolderNoticeTimer = new DispatcherTimer();
            getSyncFolderNoticeTimer.Interval = this._SYNCFOLDER_NOTICE_TIMER_INTERVAL;
            // Fetches sync-folder notices every 15 minutes (0, 15, 0) through the event
            // controller.
            getSyncFolderNoticeTimer.Tick += new EventHandler(this._mainWindowEventController.GetSyncFolderUpdateNoticeEventAction);
            getSyncFolderNoticeTimer.Start();

            // OEM利用会社の時のみOEM会社設定・ご契約状態確認タイマーを起動
            if(CoreConstFactory.Const.APP_MODE == AppMode.OEM)
            {
                // In OEM mode the hourly refresh uses the OEM path, which also updates the storage
                // plan and the title.
                DispatcherTimer updateOEMPreferenceTimer = new DispatcherTimer();
                updateOEMPreferenceTimer.Interval = this._TIMER_INTERVAL_HOURLY;
                updateOEMPreferenceTimer.Tick += this._UpdateOEMPreferenceAction;
                updateOEMPreferenceTimer.Start();
            }
            else
            {
                // In any other mode the hourly refresh uses the non-OEM path, which saves company
                // settings but leaves the title unchanged; after this block the constructor
                // subscribes to the static PowerModeChanged event, which Dispose removes.
                DispatcherTimer updateAzkPreferenceTimer = new DispatcherTimer();
                updateAzkPreferenceTimer.Interval = this._TIMER_INTERVAL_HOURLY;
                updateAzkPreferenceTimer.Tick += this._UpdateAzkPreferenceAction;
                updateAzkPreferenceTimer.Start();
            }

            // スリープモード変更イベント追加
            SystemEvents.PowerModeChanged += this._OnPowerModeChanged;
        }

        /// <summary>
        /// Restarts the local service if it is registered but stopped, then hands the injected
        /// services to the event controller once.
        /// </summary>
        private void _OnLoadedAction()
        {
            //メッセージサービス確認
            var serviceController = new AppServiceController();
            //サービスの登録状態確認
            if (serviceController.IsRegisteredService())
            {
                //実行状態確認
                if (!serviceController.IsRunning())
                {
                    //停止状態ならばサービス起動
                    GalmeRen.Core.Utils.LogSingleton.Instance.Info("サービス停止中を検知：サービス起動実施");
                    // Only a registered, stopped service is started; an unregistered one is left
                    // alone.
                    serviceController.Start();

                    // The returned task is not awaited, so this line does not pause the load steps
                    // that follow.
                    Task.Delay(TimeSpan.FromSeconds(10));
                }
            }

            //初回起動の時1度だけ実行
            if (!this._isNotInitialShow)
            {
                // Unity sets DialogService and InjectionModel after the constructor, so they can
                // only be passed on here and not when the controller is created.
                this._isNotInitialShow = true;
                this._mainWindowEventController.DialogService = DialogService;
                this._mainWindowEventController.InjectionModel = InjectionModel;
            }
        }

        /// <summary>
        /// Only the OEM mode has an immediate refresh on load; other modes wait for the first
        /// hourly tick.
        /// </summary>
        private void _UpdateWindowsControlAction()
        {
            // OEM利用会社の時のみOEM会社設定・ご契約状態確認処理を実行
            if(CoreConstFactory.Const.APP_MODE == AppMode.OEM)
            {
                // Null sender and args are passed because the handler ignores them; it is the same
                // handler the OEM timer uses.
                this._UpdateOEMPreferenceAction(null, null);
            }
        }

        /// <summary>
        /// OEM会社設定・ご契約状態の確認処理
        /// </summary>
        /// <param name="sender">イベント起因のオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private async void _UpdateOEMPreferenceAction(object sender, EventArgs e)
        {
            // ArgumentException ends the method quietly, other exceptions are logged, and the
            // finally block sets the title in every case.
            try
            {
                // Connection settings come from a ciphered settings file; if it is missing or
                // cannot be deserialized it is rebuilt below.
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                var accountConnectSettingModel = new Core.Models.CipheredAccountConnectSettingModel();
                var connectSetting = new Core.Models.CipheredConnectSettingModel();

                try
                {
                    // Loads into a fresh model with Copy so the recovery paths below can add to
                    // the same object.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    Core.Utils.LogSingleton.Instance.Error(ex);
                    // Recovery: writes a default file holding one account entry for the current
                    // AccountId and keeps going with it, so a missing or corrupt file does not
                    // stop the refresh.
                    accountConnectSettingModel = new Core.Models.CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(this.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    Core.Utils.LogSingleton.Instance.Error(ex);
                    accountConnectSettingModel = new Core.Models.CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(this.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    throw;
                }

                // The company code and service id come from the OEMCompanySingleton and identify
                // which company's settings to fetch.
                var companyModel = new Core.Models.OEMCompanyModel()
                {
                    OemCompanyCode = GalmeRen.Core.Utils.OEMCompanySingleton.Instance.LoadCompanyCode(),
                    ServiceId = OEMCompanySingleton.Instance.GetServiceId()
                };

                var externalInformationController = new GalmeRen.Core.Controllers.ExternalInformation.OEMExternalInformationController();
                // Company settings must be fetched and saved before the storage plan update that
                // follows.
                await externalInformationController.FetchAndSaveCompanySetting(companyModel, this.InjectionModel, connectSetting);
                // Uses the same connection settings as the company fetch above.
                await externalInformationController.UpdateStragePlanStatus(this.InjectionModel, connectSetting);
            }
            //OEM会社設定を取得できていない場合はこれ以上の処理を行わずに正常終了させる
            catch (ArgumentException ex)
            {
                // Missing OEM company settings are treated as a normal end; the return still runs
                // the finally block, so the title is set from whatever is saved.
                Core.Utils.LogSingleton.Instance.Debug(ex);
                return;
            }
            catch (Exception ex)
            {
                Core.Utils.LogSingleton.Instance.Error(ex);
            }
            finally
            {
                // Title is set from the saved company setting after every run, even when the fetch
                // above failed.
                try
                {
                    var companySettingModelRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                    var companySetting = companySettingModelRepository.LoadDefault();
                    // Example: a saved service name S gives the title S, a full-width space, then
                    // the fixed tool suffix.
                    this.Title = companySetting.OemServiceName + "　大容量バックアップ専用ツール";
                }
                catch (Exception ex)
                {
                    Core.Utils.LogSingleton.Instance.Error(ex);
                    // If the company setting cannot be read, the title falls back to the
                    // application name.
                    this.Title = UiConstFactory.Const.APPLICATION_NAME;
                }
            }
        }

        /// <summary>
        /// FLET'S AZKERU会社設定・ご契約状態の確認処理
        /// </summary>
        /// <param name="sender">イベント起因のオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private async void _UpdateAzkPreferenceAction(object sender, EventArgs e)
        {
            // Same settings loading and recovery as the OEM path, but without a company code, a
            // storage plan update or a title change.
            try
            {
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                var accountConnectSettingModel = new Core.Models.CipheredAccountConnectSettingModel();
                var connectSetting = new Core.Models.CipheredConnectSettingModel();

                try
                {
                    // Loads into a fresh model with Copy so the recovery paths below can add to
                    // the same object.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    // Recovery writes a default file with one entry for the current AccountId so
                    // the fetch can still run.
                    Core.Utils.LogSingleton.Instance.Error(ex);
                    accountConnectSettingModel = new Core.Models.CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(this.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    Core.Utils.LogSingleton.Instance.Error(ex);
                    accountConnectSettingModel = new Core.Models.CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(this.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    throw;
                }

                // The non-OEM controller takes only the injection model and connection settings.
                var externalInformationController = new GalmeRen.Core.Controllers.ExternalInformation.AzkExternalInformationController();
                await externalInformationController.FetchAndSaveCompanySetting(this.InjectionModel, connectSetting);
            }
            //会社設定を取得できていない場合はこれ以上の処理を行わずに正常終了させる
            catch (ArgumentException ex)
            {
                // Missing company settings end the method normally, logged at debug level only.
                Core.Utils.LogSingleton.Instance.Debug(ex);
                return;
            }
            catch (Exception ex)
            {
                Core.Utils.LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// モーダル表示を切り替える。
        /// </summary>
        private void _ControlModal(bool willOpen)
        {
            // Setting the value also updates _model through the constructor's subscription.
            IsVisibleModal.Value = willOpen;
            if (!willOpen)
            {
                // The close callback is optional and only runs when the modal is closed, never
                // when it opens.
                if (this._ModalDelegateModel.CloseModalDelegate != null)
                {
                    this._ModalDelegateModel.CloseModalDelegate.Invoke();
                }
            }
        }

        /// <summary>
        /// サービス稼働状態確認処理（サービスからの通知受信
        /// </summary>
        private async void _CheckService()
        {
            // モーダル中は処理を行わせないように対処
            if(this.InjectionModel == null) return;

            // RpcException is logged at debug level and rethrown; every other exception is only
            // logged.
            try
            {
                var readMessageModelRepository = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                var readMessageModel = new AlreadyReadServiceMessageModel();

                try
                {
                    // Read state is stored per account; if loading fails, the method continues
                    // with the empty model created above, so no message is filtered out on that
                    // tick.
                    readMessageModel = readMessageModelRepository.LoadDefault(InjectionModel.AccountId);
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    // Missing or unreadable files are replaced with an empty read-state file for
                    // the account, so the next tick loads cleanly.
                    readMessageModelRepository.SaveDefault(new AlreadyReadServiceMessageModel(), this.InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    readMessageModelRepository.SaveDefault(new AlreadyReadServiceMessageModel(), this.InjectionModel.AccountId);
                }
                catch (Exception e)
                {
                    // ArgumentNullException is logged at debug level and processing continues with
                    // the empty model; any other exception is rethrown to the outer handler.
                    if (e is ArgumentNullException)
                    {
                        LogSingleton.Instance.Debug(e);
                    }
                    else
                    {
                        throw;
                    }
                }


                // All service calls go through a single shared gRPC client.
                var client = Controllers.Grpc.GrpcClientSingleton.Instance.Client;
                //バックアップ完了等の通知受信
                var result = await client.FetchNotifyFromServiceAsync(new Empty());
                // Each notification carries a numeric message id that is mapped to the
                // MessagesForUsers enum below.
                foreach (NotifyResult notify in result.NotifyResults)
                {
                    long enumMessageId = notify.EnumMessageId;
                    // Enum.ToObject gives an enum value even for numbers with no named member.
                    MessagesForUsers messageId = (MessagesForUsers)System.Enum.ToObject(typeof(MessagesForUsers), enumMessageId);
                    //前回ユーザが表示させなくしたメッセージでは無い場合、メッセージを表示させる

                    if (!readMessageModel.DoNotRedisplayMessageIds.Contains(messageId.MessageId()))
                    {
                        var additionalId = "";
                        // AutoBackupId wins when both keys are present; if neither is present, the
                        // extra id stays an empty string.
                        if ( notify.ExternalData != null && notify.ExternalData.ContainsKey("AutoBackupId") ) additionalId = notify.ExternalData["AutoBackupId"];
                        else if ( notify.ExternalData != null && notify.ExternalData.ContainsKey("RestoreId") )
                        {
                            additionalId = notify.ExternalData["RestoreId"];
                        }
                        var message = messageId.Message();
                        // Only the two skipped-backup messages get the notification time and E_msg
                        // appended.
                        if (messageId.MessageId() == "E_SVC_100012" || messageId.MessageId() == "E_SVC_100013")
                        {
                            message = message + notify.DateTime + this.E_msg;
                        }
                        // Checkbox visibility and button type are looked up from the message id,
                        // so each message kind controls its own toast layout.
                        var shouldShowDoNotRedisplayCheckBox = messageId.ShouldShowDoNotRedisplayCheckBox();
                        var buttonType = messageId.ButtonType();
                        if (result != null)
                        {
                            // The id is recorded in the notify singleton before the toast is
                            // shown.
                            NotifyControlSingleton.Instance.AddShowingNotifyId(messageId.MessageId());
                            var indicatorToast = new IndicatorToast();
                            indicatorToast.ServiceMessageNotify(message, messageId, shouldShowDoNotRedisplayCheckBox, buttonType, additionalId, InjectionModel, this.RegionManager);
                        }
                    }
                }
            }
            //接続失敗以外は処理を継続する
            catch (RpcException e)
            {
                // Logged at debug level only, then rethrown out of this async void method.
                Core.Utils.LogSingleton.Instance.Debug(e);
                throw;
            }
            catch (Exception e)
            {
                // Other failures are logged and do not stop the timer; the next tick tries again.
                Core.Utils.LogSingleton.Instance.Error(e);
            }
        }

        /// <summary>
        /// バックアップエラーが発生していないか確認処理
        /// </summary>
        private async void _CheckBackupError()
        {
            // モーダル中は処理を行わせないように対処
            if(this.InjectionModel == null) return;

            // An RpcException returns early, leaving _isNotFirstCheckBackupError unchanged, so the
            // next successful fetch is still treated as the first one.
            try
            {
                var client = Controllers.Grpc.GrpcClientSingleton.Instance.Client;
                // Any correction count above zero shows one generic backup-failed toast, whatever
                // the actual count.
                var correctionResult = await client.FetchCorrectionResultAsync(new Empty());
                // With a count of 3 the toast is shown once, not three times.
                if (correctionResult.CorrectionCount > 0)
                {
                    var indicatorToast = new IndicatorToast();
                    indicatorToast.BackupFaildNotify(this.InjectionModel, this.RegionManager);
                }

                var result = new BackupErrorListResult();
                // The first successful fetch is read but not shown, so errors already held by the
                // service at startup produce no toasts.
                if (!this._isNotFirstCheckBackupError)
                {
                    // 初起動時にはバックアップエラー通知があった場合でも通知をしない
                    result = await client.FetchBackupErrorFromServiceAsync(new Empty());
                }
                // バックアップエラー通知取得
                else
                {
                    result = await client.FetchBackupErrorFromServiceAsync(new Empty());
                    // Each remaining error produces its own toast; the capacity shortage flag
                    // chooses which of the two skip messages is used.
                    foreach (var backupError in result.BackupErrorResults)
                    {
                        // バックアップエラーメッセージを生成
                        var messageId = backupError.IsCapacityShortage ? MessagesForUsers.E_SVC_100012__自動バックアップスキップ__復元中 : MessagesForUsers.E_SVC_100013__自動バックアップスキップ__削除中;
                        // Unlike _CheckService, this text is used as returned, without E_msg or a
                        // time.
                        var message = messageId.Message();
                        var shouldShowDoNotRedisplayCheckBox = messageId.ShouldShowDoNotRedisplayCheckBox();
                        var buttonType = messageId.ButtonType();

                        var indicatorToast = new IndicatorToast();
                        LogSingleton.Instance.Error(message);
                        // The error's AutoBackupId is passed as the extra id so the toast can
                        // refer to that backup.
                        indicatorToast.ServiceMessageNotify(message, messageId, shouldShowDoNotRedisplayCheckBox, buttonType, backupError.AutoBackupId, InjectionModel, this.RegionManager);
                    }
                }
                // Set only after a fetch without exceptions, so later ticks show new errors.
                this._isNotFirstCheckBackupError = true;

            }
            //接続失敗以外は処理を継続する
            catch (RpcException e)
            {
                // Connection failures are logged at debug level and end this tick; the next tick
                // retries.
                LogSingleton.Instance.Debug(e);
                return;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
            }
        }

        /// <summary>
        /// メール送信失敗が発生していないか確認処理
        /// </summary>
        private async void _CheckMailSendError()
        {
            // モーダル中は処理を行わせないように対処
            if(this.InjectionModel == null) return;

            // Same pattern as the backup check: connection failures return quietly and other
            // errors are logged.
            try
            {
                var client = Controllers.Grpc.GrpcClientSingleton.Instance.Client;
                var mailErrorResult = await client.FetchMailErrorResultAsync(new Empty());
                // Any count above zero shows one mail-failed toast.
                if (mailErrorResult.MailErrorCount > 0)
                {
                    var indicatorToast = new IndicatorToast();
                    indicatorToast.MailFaildNotify(this.InjectionModel, this.RegionManager);
                }
            }
            //接続失敗以外は処理を継続する
            catch (RpcException e)
            {
                // Connection failures are logged at debug level only.
                LogSingleton.Instance.Debug(e);
                return;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
            }
        }

        /// <summary>
        /// スリープ移行を検知した時の処理
        /// </summary>
        private async void _OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // モーダル中は処理を行わせないように対処
            if(this.InjectionModel == null) return;

            // Only Resume and Suspend are handled; other power modes do nothing.
            if (e.Mode == PowerModes.Resume)
            {
                LogSingleton.Instance.Info($"スリープ復帰を検知");
                // The shared client is fetched before the try, but the call to the service happens
                // inside it.
                var grpcClient = Controllers.Grpc.GrpcClientSingleton.Instance.Client;
                // This call is outside the try below, so if it fails the restart path is not
                // taken. A service that cannot be reached yet is only logged here, so the session
                // check below still runs; the service timer restarts the service on its next tick.
                try
                {
                    // A backup that did not run during sleep shows a single notice; an
                    // RpcException here is logged and the session check below still runs.
                    var result = await grpcClient.CheckBackupOnSleepingAsync(new Empty());
                    if (result.HasNotExecutedDuringSleep)
                    {
                        var indicatorToast = new IndicatorToast();
                        indicatorToast.ShowMessageNotify(this.InjectionModel, this.RegionManager, MessagesForUsers.E_COMMON_090011__スリープチェック__スリープ復帰時に未実行のバックアップ履歴が存在する);
                    }
                }
                //接続失敗時はセッション確認を継続する
                catch (RpcException ex)
                {
                    LogSingleton.Instance.Debug(ex);
                }
                // Any exception thrown from here to the end of the retry loop ends in the restart
                // path below.
                try
                {
                    var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                    var connectSetting = new Core.Models.CipheredConnectSettingModel();
                    try
                    {
                        // If the settings cannot be loaded, the exception goes to the restart
                        // path.
                        connectSetting.Copy(connectSettingRepository.LoadDefault());
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    //アクセストークンの確認
                    int MAX_TRY_COUNT = 3;
                    // Up to three attempts: HTTP failures on attempts 1 and 2 each wait 5 seconds,
                    // so at most 10 seconds pass before attempt 3, whose failure leads to a
                    // restart.
                    for (int i = 1; i <= MAX_TRY_COUNT; i++)
                    {
                        try
                        {
                            // The protocol from the connection settings selects the client; using
                            // disposes it even when break leaves the loop.
                            using (Socket loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol))
                            {
                                // Any reply counts as a live session and ends the loop.
                                LoginSessionCheckResponseModel response = await loginSessionCheckClient.GetAsync(this.InjectionModel);
                                LogSingleton.Instance.Debug("SessionId Alive");
                                break;
                            }
                        }
                        catch (System.Net.Http.HttpRequestException sockecError)
                        {
                            // Network-level failures are retried; only the last one is rethrown.
                            LogSingleton.Instance.Error(sockecError);
                            // When i equals 3 there are no attempts left, so the exception goes to
                            // the restart path.
                            if (i == MAX_TRY_COUNT)
                            {
                                throw;
                            }
                            else
                            {
                                // Waits before the next attempt.
                                await Task.Delay(TimeSpan.FromSeconds(5));
                            }
                        }
                        catch (ApiErrorException ex)
                        {
                            // Only 401 with the invalid-user-ACL code leads to a fresh login; any
                            // other API error is rethrown and restarts the GUI.
                            LogSingleton.Instance.Error(ex);
                            //認証エラー
                            if (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized && ex.XFBSErrorCode == XFBSErrorCode._3_InvalidUserACL)
                            {
                                // Stored ciphered login settings supply the id and password for
                                // the new login.
                                var cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                                var cipheredLoginSettingModel = new CipheredLoginSettingModel();
                                try
                                {
                                    cipheredLoginSettingModel.Copy(cipheredLoginSettingRepository.LoadDefault());
                                }
                                catch (Exception)
                                {
                                    throw;
                                }

                                // Uses the same protocol as the session check.
                                using (LoginClient loginClient = new LoginRepository().GetClient(connectSetting.InternetProtocol))
                                {
                                    LoginRequestModel loginRequestModel = new LoginRequestModel
                                    {
                                        LoginId = cipheredLoginSettingModel.UncipheredLoginId,
                                        Password = cipheredLoginSettingModel.UncipheredPassword,
                                        ImageId = null,
                                        ImageAuthentication = null
                                    };
                                    // Image authentication fields are null, so this login sends
                                    // only the stored id and password.
                                    LoginResponseModel loginResponse = await loginClient.PostAsync(loginRequestModel);
                                    // The new session id is written into the shared injection
                                    // model, so later calls use it.
                                    this.InjectionModel.SessionId = loginResponse.SessionId;
                                    LogSingleton.Instance.Info("SessionId Update");
                                    break;
                                }
                            }
                            else
                            {
                                // Other API errors are rethrown and lead to the restart path.
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached when the session cannot be confirmed or renewed; the GUI restarts.
                    LogSingleton.Instance.Error(ex);
                    // The restart controller is given this executable's path and a callback that
                    // ends the current instance.
                    var controller = new AppRestartController();
                    var appPath = System.Windows.Forms.Application.ExecutablePath;
                    // The callback ends the other processes with this name, then this one.
                    await controller.ExecRestartGui(appPath, () =>
                    {
                        // Takes the part of the assembly name before the first dot; for a name
                        // "A.B" the process name is "A".
                        var appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.Split(".")[0];

                        // Finds every process with that name, including this one, which is skipped
                        // below.
                        var processes = System.Diagnostics.Process.GetProcessesByName(appName);
                        //自身以外のGalmeRenExeを終了
                        foreach (var process in processes)
                        {
                            // Skips the current process so Shutdown can end it normally.
                            if (process.Id == System.Diagnostics.Process.GetCurrentProcess().Id)
                            {
                                continue;
                            }
                            // Ends every other instance with the same name.
                            process.Kill();
                        }
                        // Shuts down the current WPF application after the others are ended.
                        System.Windows.Application.Current.Shutdown();
                    });
                }
            }
            else if (e.Mode == PowerModes.Suspend)
            {
                // On suspend the application exits rather than staying open through sleep.
                LogSingleton.Instance.Info($"スリープ移行を検知 アプリケーション終了");
                // Update notices are turned off before shutdown.
                this._mainWindowEventController.IsEnableUpdateNotice = false;
                // Shuts down the WPF application.
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Removes the static event handler and disposes the reactive property; the dispatcher
        /// timers are not stored in fields, so nothing here stops them.
        /// </summary>
        public void Dispose()
        {
            // SystemEvents is static and would otherwise keep a reference to this view model.
            SystemEvents.PowerModeChanged -= this._OnPowerModeChanged;
            // Disposing the property also ends the constructor's subscription, so _model no longer
            // follows it.
            this.IsVisibleModal.Dispose();
        }
    }
}
