/*
 * Backs a preferences tab for notification settings. Three reactive values are loaded from the
 * per-account ciphered notify settings file when the view becomes active, and one is written back
 * each time the user changes it: usage notice on/off, mail notice on/off and mail notice type.
 * Before any change is saved, and before the mail-settings or reset button does its work, every
 * configured backup source is asked for its auto-backup status in parallel. The action goes ahead
 * only when all sources report None; otherwise an error dialog is shown and the value is reverted
 * from _model. The _isLoading and _isUndo flags keep programmatic writes from re-entering the
 * change handlers. Errors are logged, then the app service is started if it is registered but
 * stopped.
 */
using System.ServiceProcess;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Core;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Core.Commanders;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.Models;
using GalmeRen.Utils;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using Prism;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;

namespace GalmeRen.UserControls.Preference.ViewModels
{
    /// <summary>
    /// お知らせ通知設定のViewModelクラス
    /// </summary>
    public class NotifyPreferenceViewModel : BindableBase, IDisposable, IJournalAware, IActiveAware, INavigationAware
    {
        #region IJournalAware

        /// <summary>
        /// Returning false keeps this view out of the region navigation journal, so journal back or
        /// forward navigation does not return to this entry.
        /// </summary>
        public bool PersistInHistory() => false;

        #endregion

        /// <summary>
        /// タブのタイトルを返します
        /// </summary>
        public string TabTitle => "お知らせ通知設定";
        /// <summary>
        /// Injectされた、RegionManagerクラス
        /// </summary>
        [Unity.Dependency]
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// InjectされたCommonInjectionModelクラス
        /// </summary>
        [Unity.Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        /// <summary>
        /// InjectされたIDialogServiceインターフェース
        /// </summary>
        [Unity.Dependency]
        public IDialogService DialogService { get; set; }
        /// <summary>
        /// InjectされたIContainerProviderインターフェース
        /// </summary>
        [Unity.Dependency]
        public IContainerProvider ContainerProvider { get; set; }
        /// <summary>
        /// InjectされたModalDelegateModelクラス
        /// </summary>
        [Unity.Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }
        /// <summary>
        /// WebViewの見出し領域の色が赤いか否かを示す真偽値（trueなら赤い）
        /// </summary>
        public bool IsCollarRed
        {
            get
            {
                return _IsCollarRed;
            }
            set
            {
                // SetProperty raises PropertyChanged only when the value differs. _LoadSetting
                // sets this to true only when a send address exists and the last send status is
                // Failed.
                SetProperty(ref _IsCollarRed, value);
            }
        }

        /// <summary>
        /// Mainウィンドウがアクティブか否か
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            // The callback runs only when the value actually changes. Becoming active reloads the
            // settings file and enables the controls, while becoming inactive does nothing.
            set => SetProperty(ref _isActive, value, _RaiseIsActiveChanged);
        }
        /// <summary>
        /// Holds the last value accepted by a successful backup check and is the source for every
        /// revert. It starts as a fresh model and _LoadSetting fills it from the settings file.
        /// </summary>
        private GalmeRen.UserControls.Preference.Models.NotifyPreferenceModel _model = new NotifyPreferenceModel();

        public event EventHandler IsActiveChanged;

        #region メンバ

        /// <summary>
        /// コントロールの有効無効状態
        /// </summary>
        public ReactiveProperty<bool> IsEnableControl { get; set; } = new ReactiveProperty<bool>();
        /// <summary>
        /// アップグレードによってEEFが<see cref="GalmeRen.Core.Models.NotifyContentType.WarningEEF"/>になっているときにも通知を行うか
        /// </summary>
        public ReactiveProperty<bool> IsEnableUsageNotify { get; set; } = new ReactiveProperty<bool>();
        /// <summary>
        /// EEFが<see cref="GalmeRen.Core.Models.NotifyContentType.WarningEEF"/>になっているときに通知するか
        /// </summary>
        public ReactiveProperty<bool> IsEnableEmailNotify { get; set; } = new ReactiveProperty<bool>();
        /// <summary>
        /// メールで通知が設定済みか否か
        /// </summary>
        public ReactiveProperty<string> IsSettingedEmailNotify { get; set; } = new ReactiveProperty<string>();
        /// <summary>
        /// WebViewの見出し領域の色が赤いか否かを示す真偽値（trueなら赤い）
        /// </summary>
        bool _IsCollarRed = false;
        /// <summary>
        /// 通知タイプ
        /// </summary>
        public ReactiveProperty<MailNotifyType> MailNotifyType { get; set; } = new ReactiveProperty<MailNotifyType>();
        /// <summary>
        /// メール通知設定ボタンを押下したときのコマンド
        /// </summary>
        public ReactiveCommand OnClickModifyMailNotifyPreferenceCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// アプリ全体の初期化ボタンを押下したときのコマンド
        /// </summary>
        public ReactiveCommand OnClickResetCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// 画面が開かれた時のアクション
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        private bool _isActive;

        /// <summary>
        /// True while _LoadSetting copies file values into the reactive properties, so those writes
        /// do not cause saves or backup status checks in the change handlers.
        /// </summary>
        bool _isLoading = false;
        /// <summary>
        /// True around each programmatic revert. Setting a property re-runs its handler
        /// synchronously, and that nested run hits this check before the outer code clears the
        /// flag, so the revert is neither saved nor checked again.
        /// </summary>
        bool _isUndo = false;
        #endregion

        /// <summary>
        /// Property-injected members are still null while the constructor runs. So the current
        /// value that each ReactiveProperty pushes to a new subscriber stops at the InjectionModel
        /// null check in its handler.
        /// </summary>
        public NotifyPreferenceViewModel()
        {
            // サブスクライブ
            IsEnableUsageNotify.Subscribe(x =>
            {
                _UpdateIsEnableUsageNotify(x);
            });
            IsEnableEmailNotify.Subscribe(x =>
            {
                _UpdateIsEnableEmailNotify(x);
            });
            MailNotifyType.Subscribe(x =>
            {
                _UpdateMailNotifyType(x);
            });

            // イベントハンドラを登録
            OnClickResetCommand.Subscribe(() => _OnClickResetAction());
            OnClickModifyMailNotifyPreferenceCommand.Subscribe(() => _OnClickModifyMailNotifyPreferenceAction());
            OnLoadedCommand.Subscribe(() => _OnLoadedAction());
        }

        /// <summary>
        /// 画面が開かれた時のアクション
        /// </summary>
        private void _OnLoadedAction()
        {
        }


        private void _OnActiveChanged()
        {
            this.IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void _RaiseIsActiveChanged()
        {
            // Only activation reloads. Controls are enabled after the load so they show file
            // values, and this also re-enables controls that a modal left disabled.
            if (IsActive)
            {
                this._LoadSetting();
                this.IsEnableControl.Value=true;
            }
        }
        /// <summary>
        /// バックアップ設定を取得します
        /// </summary>
        /// <returns>バックアップ設定を返します</returns>
        private BackupSettingModel _GetBackupSetting()
        {
            // A missing or undeserializable file gets an open-failure dialog, is replaced by a
            // default file and is then reloaded. Any other exception, including one from the
            // recovery, reaches the outer catch, where it is logged and rethrown.
            try
            {
                var model = new BackupSettingModel();
                var settingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                try
                {
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    // The default is written and read back, so the returned model holds the values
                    // as the repository loads them rather than the in-memory default instance.
                    settingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    settingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (Exception)
                {
                    throw;
                }
                return model;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }
        /// <summary>
        /// お知らせ通知設定を取得します
        /// </summary>
        /// <returns>お知らせ通知設定を返します</returns>
        private CipheredNotifySettingModel _GetNotifySetting()
        {
            // Same recovery as _GetBackupSetting (write a default, then reload), but no dialog is
            // shown when the notify settings file is missing or corrupt.
            try
            {
                var model = new CipheredNotifySettingModel();
                var settingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
                try
                {
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    // Reloads after writing so the returned model matches what is now on disk.
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (Exception)
                {
                    throw;
                }
                return model;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }
        /// <summary>
        /// 既読メッセージを取得します
        /// </summary>
        /// <returns>既読メッセージを返します</returns>
        private AlreadyReadServiceMessageModel _GetReadMessage()
        {
            // Same silent recovery for the read-message file: a missing or corrupt file is
            // replaced by an empty default and reloaded.
            try
            {
                var model = new AlreadyReadServiceMessageModel();
                var settingRepository = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                try
                {
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new AlreadyReadServiceMessageModel(), InjectionModel.AccountId);
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new AlreadyReadServiceMessageModel(), InjectionModel.AccountId);
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (Exception)
                {
                    throw;
                }
                return model;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }
        /// <summary>
        /// サービスの起動状態をチェックします
        /// </summary>
        private void _CheckServiceState()
        {
            try
            {
                var service = new AppServiceController();
                // Only a registered service is started, and only when it is not running; an
                // unregistered service is left as it is.
                if (service.IsRegisteredService())
                {
                    if (!service.IsRunning())
                    {
                        service.Start();
                    }
                }
                else
                {

                }
            }
            catch (InvalidOperationException e)
            {
                // InvalidOperationException and Win32Exception from the service calls are logged
                // and swallowed, so this check does not throw those into the catch blocks that
                // call it.
                LogSingleton.Instance.Error(e);
            }
            catch(System.ComponentModel.Win32Exception e)
            {
                LogSingleton.Instance.Error(e);
                // システム権限などでアクセスできない場合
            }
        }
        /// <summary>
        /// メールで通知を行う際の設定をチェックします
        /// </summary>
        /// <returns>正常完了ならばtrue</returns>
        private bool _CheckSetting()
        {
            // Recovery here writes a default file without reloading it. The null check below
            // therefore runs against the freshly constructed model when the file was missing or
            // corrupt.
            var settingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
            var model = new CipheredNotifySettingModel();
            try
            {
                try
                {
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }

                // Only null counts as not configured here. Returning false makes
                // _UpdateIsEnableEmailNotify put the toggle back to the value in _model.
                if (model.CipheredSendFromAddress == null)
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROF0200_090001__自動バックアップ設定__メール通知設定が未設定);
                    return false;
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
            return true;
        }
        /// <summary>
        /// IsEnableUsageNotifyが更新されたら通知内容を更新して設定ファイルを更新します
        /// </summary>
        /// <param name="value">値</param>
        private async void _UpdateIsEnableUsageNotify(bool value)
        {
            if (InjectionModel != null)
            {
                try
                {
                    // If the helper reports the app service is not running, the handler returns
                    // here without saving or reverting.
                    if (!AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
                    {
                        return;
                    }
                    // Handles re-entries caused by _LoadSetting or by a revert; these return
                    // before any settings or status access.
                    if (_isLoading || _isUndo)
                    {
                        return;
                    }
                    var messageDialogController = new MessageDialogController(InjectionModel);
                    var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    // May show an open-failure dialog and write a default backup settings file
                    // before the status check runs.
                    var backupSettingModel = _GetBackupSetting();

                    // All status requests start before any is awaited, so they run together. With
                    // an empty BackupSourceList, WhenAll yields an empty array and All returns
                    // true, so the change is accepted.
                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (var backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        // _model takes the new value before saving. The undo lambda sets both
                        // _model and the property to !value, which for a toggled bool is the value
                        // held before the change.
                        _model.IsEnableUsageNotify = value;
                        _SaveSetting(() => IsEnableUsageNotify.Value = _model.IsEnableUsageNotify = !value);
                    }
                    else
                    {
                        // バックアップの設定が誤っている時の処理
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
                        // Reverts the control to the last accepted value. The handler that this
                        // write re-triggers returns at the _isUndo check.
                        _isUndo = true;
                        IsEnableUsageNotify.Value = _model.IsEnableUsageNotify;
                        _isUndo = false;
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    // Also reached when _SaveSetting rethrows after showing its write-failure
                    // dialog and running the undo action.
                    _CheckServiceState();
                }
            }
        }
        /// <summary>
        /// IsEnableEmailNotifyが更新されたら通知内容を更新して設定ファイルを更新します
        /// </summary>
        /// <param name="value">値</param>
        private async void _UpdateIsEnableEmailNotify(bool value)
        {
            if (InjectionModel != null)
            {
                try
                {
                    if (!AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
                    {
                        return;
                    }
                    if (_isLoading || _isUndo)
                    {
                        return;
                    }
                    var messageDialogController = new MessageDialogController(InjectionModel);
                    var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    var backupSettingModel = _GetBackupSetting();

                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (var backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        // The mail toggle is accepted only when a send-from address is stored.
                        // Otherwise _CheckSetting shows its dialog and the toggle is reverted
                        // below.
                        if (_CheckSetting())
                        {
                            _model.IsEnableEmailNotify = value;
                            _SaveSetting(() => IsEnableEmailNotify.Value = _model.IsEnableEmailNotify = !value);

                            // The on/off info log is written only after a successful save, because
                            // a failed save rethrows past it.
                            if (value)
                            {
                                LogSingleton.Instance.Info(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.I_COMMON_090003__自動バックアップ設定__通知をONに設定));
                            }
                            else
                            {
                                LogSingleton.Instance.Info(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.I_COMMON_090004__自動バックアップ設定__通知をOFFに設定));
                            }
                        }
                        else
                        {
                            // Reverts to the last accepted value without saving, guarded the same
                            // way as the other reverts.
                            _isUndo = true;
                            IsEnableEmailNotify.Value = _model.IsEnableEmailNotify;
                            _isUndo = false;
                        }
                    }
                    else
                    {
                        // バックアップの設定が誤っている時の処理
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
                        _isUndo = true;
                        IsEnableEmailNotify.Value = _model.IsEnableEmailNotify;
                        _isUndo = false;
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    _CheckServiceState();
                }
            }
        }
        /// <summary>
        /// MailNotifyTypeが更新されたら通知内容を更新して設定ファイルを更新します
        /// </summary>
        /// <param name="value">値</param>
        private async void _UpdateMailNotifyType(MailNotifyType value)
        {
            if (InjectionModel != null)
            {
                try
                {
                    if (!AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
                    {
                        return;
                    }
                    if (_isLoading || _isUndo)
                    {
                        return;
                    }
                    var messageDialogController = new MessageDialogController(InjectionModel);
                    var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    var backupSettingModel = _GetBackupSetting();

                    var tasks = new List<Task<EachAutoBackupStatusCode>>();
                    foreach (var backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }
                    var results = await Task.WhenAll(tasks);
                    if (results.All(x => x == EachAutoBackupStatusCode.None))
                    {
                        // The type is not a bool, so the previous value is kept for the undo
                        // lambda instead of being negated.
                        var oldValue = _model.NotifyType;
                        _model.NotifyType = value;
                        _SaveSetting(() => MailNotifyType.Value = _model.NotifyType = oldValue);
                    }
                    else
                    {
                        // バックアップの設定が誤っている時の処理
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
                        _isUndo = true;
                        // Puts the type selection back to the last accepted value after the status
                        // check refused the change.
                        MailNotifyType.Value = _model.NotifyType;
                        _isUndo = false;
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    _CheckServiceState();
                }
            }
        }
        /// <summary>
        /// 設定ファイルを読み込んで反映します
        /// </summary>
        private void _LoadSetting()
        {
            // Stays true until the method ends so the reactive writes below do not start saves in
            // the change handlers.
            _isLoading = true;
            var settingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
            var model = new CipheredNotifySettingModel();
            try
            {
                try
                {
                    // Unlike the _Get methods, recovery here writes the default file but does not
                    // reload it. After a missing or corrupt file, the values shown come from a
                    // freshly constructed model.
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }

            // The visible properties and _model, the source for reverts, are filled from the same
            // snapshot, so a later revert returns to what was displayed.
            IsEnableUsageNotify.Value = model.IsEnableUsageNotify;
            IsEnableEmailNotify.Value = model.IsEnableMailNotify;
            MailNotifyType.Value = model.MailNotifyType;
            _model.IsEnableUsageNotify = model.IsEnableUsageNotify;
            _model.IsEnableEmailNotify = model.IsEnableMailNotify;
            _model.NotifyType = model.MailNotifyType;
            // Status text: a blank or whitespace-only address gives the not-configured text. A
            // non-blank address with IsEnableSend Failed gives the cannot-send text and a red
            // header. Any other status gives the configured text.
            if (!string.IsNullOrWhiteSpace(model.UncipheredSendFromAddress))
            {
                if (model.IsEnableSend == SendStatus.Failed)
                {
                    IsSettingedEmailNotify.Value = "メールを送信できない状態です";
                    IsCollarRed = true;
                }
                else
                {
                    IsSettingedEmailNotify.Value = "メール通知設定済み";
                    IsCollarRed = false;
                }
            }
            else
            {
                IsSettingedEmailNotify.Value = "メール通知未設定";
                IsCollarRed = false;
            }
            _isLoading = false;
        }
        /// <summary>
        /// 設定を設定ファイルに保存します
        /// </summary>
        /// <param name="undo">値の確定に失敗したときに行うアクション</param>
        private void _SaveSetting(Action undo)
        {
            // Returns without saving and without running undo when nothing has been injected.
            if(InjectionModel == null)
            {
                return;
            }

            var settingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            var model = new CipheredNotifySettingModel();
            try
            {
                try
                {
                    // Reading the file first keeps every stored field other than the three
                    // overwritten below. After a missing or corrupt file, the default is written
                    // and the fresh model becomes the base.
                    model.Copy(settingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    settingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
                // All three current values are written, not only the one that changed, so any
                // handler's save persists the whole visible state.
                model.IsEnableUsageNotify = IsEnableUsageNotify.Value;
                model.IsEnableMailNotify = IsEnableEmailNotify.Value;
                model.MailNotifyType = MailNotifyType.Value;
                settingRepository.SaveDefault(model, InjectionModel.AccountId);
                // Called with false after each successful save; the mail modal is opened with a
                // call passing true.
                ModalDelegateModel.ModalDelegate(false);
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                
                MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                // undo writes a reactive property, which re-enters a change handler, and _isUndo
                // stops that nested run. The rethrow then reaches the calling handler's catch,
                // which logs again and checks the service.
                _isUndo = true;
                undo();
                _isUndo = false;
                throw;
            }
        }
        /// <summary>
        /// メール通知設定ボタンを押下したときのアクション
        /// </summary>
        private async void _OnClickModifyMailNotifyPreferenceAction()
        {
            // Opening the mail settings modal follows the same rule as value changes: it is
            // allowed only while no backup source reports auto-backup activity.
            MessageDialogController messageDialogController = new MessageDialogController(InjectionModel); 
            try
            {
                var backupSettingModel = _GetBackupSetting();

                var tasks = new List<Task<EachAutoBackupStatusCode>>();
                foreach (var backupSource in backupSettingModel.BackupSourceList)
                {
                    tasks.Add(backupSource.GetAutoBackupStatusCode());
                }
                var results = await Task.WhenAll(tasks);
                if (results.All(x => x == EachAutoBackupStatusCode.None))
                {
                    // The close delegate is set before navigation, so closing the modal reloads
                    // the file and re-enables the controls disabled here. The reload picks up any
                    // new address or send status.
                    ModalDelegateModel.ModalDelegate(true);
                    ModalDelegateModel.CloseModalDelegate = _OnCloseMailNotifyModalAction; 
                    IsEnableControl.Value = false;
                    // Shows the mail notify settings view inside the region named ModalRegion.
                    RegionManager.RequestNavigate("ModalRegion", nameof(Modal.Views.MailNotifyPreferenceView));
                }
                else
                {
                    // バックアップの設定が誤っている時の処理
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                // Status or file errors end here: they are logged and the service state is
                // checked, and no dialog is shown by this catch.
                _CheckServiceState();
            }
        }
        /// <summary>
        /// メール送信エラーメッセージが起動したことで開かれたときにメール設定のモーダルを開くアクション
        /// </summary>
        private void _ModifyMailNotifyPreferenceAction()
        {
            // The flag is cleared before the modal opens, so the modal opens once per navigation
            // that asked for it.
            if (_isFromMailSendErrorMessage)
            {
                _isFromMailSendErrorMessage = false;

                ModalDelegateModel.ModalDelegate(true);
                ModalDelegateModel.CloseModalDelegate = _OnCloseMailNotifyModalAction;
                IsEnableControl.Value = false;
                RegionManager.RequestNavigate("ModalRegion", nameof(Modal.Views.MailNotifyPreferenceView));
            }
        }

        bool _isFromMailSendErrorMessage;
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A missing parameter, or one that is not a bool, gives false.
            _isFromMailSendErrorMessage = navigationContext.Parameters["IsFromMailSendErrorMessage"] as bool? ?? false;

            // Controls are enabled on every arrival; _ModifyMailNotifyPreferenceAction disables
            // them again if it opens the modal.
            IsEnableControl.Value = true;
            _ModifyMailNotifyPreferenceAction();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the region reuse this instance for every request to this view,
            // so OnNavigatedTo runs again on the same object.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// アプリ全体の初期化ボタンをクリックしたときのアクション
        /// </summary>
        private async void _OnClickResetAction()
        {
            try
            {
                var backupSettingModel = _GetBackupSetting();

                var tasks = new List<Task<EachAutoBackupStatusCode>>();
                foreach (var backupSource in backupSettingModel.BackupSourceList)
                {
                    tasks.Add(backupSource.GetAutoBackupStatusCode());
                }
                var results = await Task.WhenAll(tasks);
                if (results.All(x => x == EachAutoBackupStatusCode.None))
                {
                    try
                    {
                        // Sets the capacity warning suppression to a zero TimeSpan and saves the
                        // notify file right away.
                        var notifySettingModel = _GetNotifySetting();
                        notifySettingModel.DoNotRedisplayCapacityWarningDate = new TimeSpan();
                        var notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
                        notifySettingRepository.SaveDefault(notifySettingModel, InjectionModel.AccountId);

                        var readMessageModel = _GetReadMessage();
                        // Empties the list of suppressed message ids and saves the read-message
                        // file.
                        readMessageModel.DoNotRedisplayMessageIds.Clear();
                        var readMessageRepository = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                        readMessageRepository.SaveDefault(readMessageModel, InjectionModel.AccountId);

                        //DL、移動設定の削除
                        string settingBasePath = string.Empty;
                        // The DL and move settings sit under the base directory, then the company
                        // code, then the account id. Each file is deleted only if it exists, so a
                        // missing one is not an error.
                        settingBasePath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);
                        var dlSettingPath = Path.Combine(settingBasePath, "DLSettings.msg");
                        if (File.Exists(dlSettingPath))
                        {
                            File.Delete(dlSettingPath);
                        }

                        var moveSettingPath = Path.Combine(settingBasePath, "MoveSettings.msg");
                        if (File.Exists(moveSettingPath))
                        {
                            File.Delete(moveSettingPath);
                        }

                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        // The info dialog appears only after both saves and both deletions
                        // finished without an exception.
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_PROF0200_090001__お知らせ通知_警告表示の非表示リセット);
                    }
                    catch (Exception e)
                    {
                        LogSingleton.Instance.Error(e);
                        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                        // Rethrown after the write-failure dialog; the outer catch logs it a
                        // second time and checks the service state.
                        throw;
                    }
                }
                else
                {
                    // バックアップの設定が誤っている時の処理
                    MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                    // Nothing is reset while any backup source reports a status other than None.
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                _CheckServiceState();
            }
        }
        /// <summary>
        /// メール通知設定を閉じるときのアクション
        /// </summary>
        private void _OnCloseMailNotifyModalAction()
        {
            // Reloading refreshes the values, the status text and the header colour from whatever
            // the modal saved.
            _LoadSetting();
            IsEnableControl.Value = true;
        }
        /// <summary>
        /// このインスタンスで使っているリソースの開放をします
        /// </summary>
        public void Dispose()
        {
            // Disposing the reactive properties and commands ends the subscriptions made in the
            // constructor, so later value changes no longer reach the save handlers.
            IsEnableUsageNotify.Dispose();
            IsEnableEmailNotify.Dispose();
            IsSettingedEmailNotify.Dispose();
            MailNotifyType.Dispose();
            OnClickModifyMailNotifyPreferenceCommand.Dispose();
            OnClickResetCommand.Dispose();
            OnLoadedCommand.Dispose();
        }
    }
}
