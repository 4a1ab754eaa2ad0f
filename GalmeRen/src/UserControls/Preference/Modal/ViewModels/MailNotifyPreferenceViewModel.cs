/*
 * A Prism modal view model that edits the per-account email notification settings. It copies the
 * deciphered stored values into reactive fields, and lets the user send a test mail built from the
 * current input. Saving becomes possible only after that test succeeds. Editing any connection
 * field clears the save button again, so the usable order is load, then test send, then save. Save
 * writes the settings only when every backup source reports the None status, and it switches mail
 * notification on. Cancel reloads the stored values. Cancel, Save and an early service-check
 * failure all close the modal through ModalDelegate(false). The field subscriptions, _model,
 * sendStatus and IsEnableSaveButton are the state these handlers share.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Notify;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.Models;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using MailKit.Security;
using MessagePack;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using Unity;

namespace GalmeRen.UserControls.Preference.Modal.ViewModels
{
    /// <summary>
    /// MailNotifyPreference.xaml のViewModel
    /// </summary>
    public class MailNotifyPreferenceViewModel : BindableBase, IDisposable, INavigationAware
    {
        // *********************** 属性 ***********************

        /// <summary>
        /// ナビゲーションするためのオブジェクトを格納
        /// It is specified without [DependencyProperty(UnityConst.UseDependencyAttributeNameResolveOnly)] because it is a return destination from the modal display UserControl.
        /// </summary>
        // 手動DI
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Common DI model
        /// It is specified without [DependencyProperty(UnityConst.UseDependencyAttributeNameResolveOnly)] because it is a return destination from the modal display UserControl.
        /// </summary>
        // 手動DI
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// ModalDelegateModel DI model
        /// It is specified without [DependencyProperty(UnityConst.UseDependencyAttributeNameResolveOnly)] because it is a return destination from the modal display UserControl.
        /// </summary>
        // 手動DI
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        /// <summary>
        /// ダイアログサービス（Prism）
        /// </summary>
        // Prism DI
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// メール通知設定画面のモデル
        /// </summary>
        MailNotifyPreferenceModel _model = new MailNotifyPreferenceModel();

        /// <summary>
        /// API機能使うかフラグ
        /// </summary>
        public ReactiveProperty<bool> IsEnableApi { set; get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// プログレスリングの表示可否
        /// </summary>
        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// サーバー名（Value）
        /// </summary>
        public ReactiveProperty<string> ServerName { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ユーザ名（Value）
        /// </summary>
        public ReactiveProperty<string> UserName { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// パスワード（Value）
        /// </summary>
        public ReactiveProperty<string> Password { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 送信元アドレス（Value）
        /// </summary>
        public ReactiveProperty<string> SendFromAddress { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 送信先アドレス1（Value）
        /// </summary>
        public ReactiveProperty<string> SendToAddress1 { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 送信先アドレス2（Value）
        /// </summary>
        public ReactiveProperty<string> SendToAddress2 { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ポート番号（Value）
        /// </summary>
        public ReactiveProperty<string> Port { set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// SSLやTLSで暗号化された安全な接続を確率するかどうか（Value）
        /// </summary>
        public ReactiveProperty<bool> IsEnableSsl { set; get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// キャンセルボタンの有効無効フラグ（Value）
        /// </summary>
        public ReactiveProperty<bool> IsEnableCancelButton { set; get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// テストメール送信ボタンの有効無フラグ（Value）
        /// </summary>
        public ReactiveProperty<bool> IsEnableSendTestMailButton { set; get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 保存ボタンの有効無効フラグ（Value）
        /// </summary>
        public ReactiveProperty<bool> IsEnableSaveButton { set; get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// クリックイベント：キャンセルボタン
        /// </summary>
        public ReactiveCommand OnClickCancelButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// クリックイベント：テスト送信ボタン
        /// </summary>
        public ReactiveCommand OnClickSendTestMailCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// クリックイベント：保存ボタン
        /// </summary>
        public ReactiveCommand OnClickSaveCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 読込み時イベント
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 設定ボタンの有効無フラグ（Value）
        /// </summary>
        public ReactiveProperty<SendStatus> IsEnableSend { set; get; } = new ReactiveProperty<SendStatus>();

        /// <summary>
        /// テストメール送信状況
        /// </summary>
        protected SendStatus sendStatus = SendStatus.None;

        /// <summary>
        /// constructor
        /// </summary>
        public MailNotifyPreferenceViewModel()
        {
            // IsEnableApi only mirrors into _model, and unlike the connection fields below it does
            // not reset the save button.
            IsEnableApi.Subscribe(x => _model.IsEnableApi = x);
            // Each connection field pushes its value into _model and clears IsEnableSaveButton.
            // Any edit after a successful test mail therefore forces a new test before Save works
            // again. A ReactiveProperty in its default mode raises its current value on subscribe,
            // so these handlers also run once here with the initial values.
            ServerName.Subscribe(x =>
            {
                _model.ServerName = x;
                IsEnableSaveButton.Value = false;
            });
            UserName.Subscribe(x =>
            {
                _model.UserName = x;
                IsEnableSaveButton.Value = false;
            });
            Password.Subscribe(x =>
            {
                _model.Password = x;
                IsEnableSaveButton.Value = false;
            });
            SendFromAddress.Subscribe(x =>
            {
                _model.SendFromAddress = x;
                IsEnableSaveButton.Value = false;
            });
            SendToAddress1.Subscribe(x =>
            {
                _model.SendToAddress1 = x;
                IsEnableSaveButton.Value = false;
            });
            SendToAddress2.Subscribe(x =>
            {
                _model.SendToAddress2 = x;
                IsEnableSaveButton.Value = false;
            });
            Port.Subscribe(x =>
            {
                // Text that does not parse leaves _model.Port at its previous value instead of
                // zeroing it. For example, typing "25a" after "25" keeps 25, while the save button
                // is still cleared.
                var b = int.TryParse(x, out var c);
                if (b)
                {
                    _model.Port = c;
                }
                IsEnableSaveButton.Value = false;
            });
            IsEnableSsl.Subscribe(x =>
            {
                _model.IsEnableSsl = x;
                IsEnableSaveButton.Value = false;
            });
            // The three button flags are only copied into _model. The save flag is also read back
            // in the finally block of the test-mail handler to decide sendStatus.
            IsEnableCancelButton.Subscribe(x => _model.IsEnableCancelButton = x);
            IsEnableSendTestMailButton.Subscribe(x => _model.IsEnableSendTestMailButton = x);
            IsEnableSaveButton.Subscribe(x => _model.IsEnableSaveButton = x);

            // Each command forwards to its private handler. Save and test-mail are async void, so
            // the commands do not wait for them to finish.
            OnClickCancelButtonCommand.Subscribe(() => _OnClickCancelButtonAction());
            OnClickSendTestMailCommand.Subscribe(() => _OnClickSendTestMailAction());
            OnClickSaveCommand.Subscribe(() => _OnClickSaveAction());
            OnLoadedCommand.Subscribe(() => _OnLoadedAction());
        }

        /// <summary>
        /// 読込時イベント
        /// </summary>
        private void _OnLoadedAction()
        {
        }

        /// <summary>
        /// クリックイベント：キャンセルボタン
        /// </summary>
        private void _OnClickCancelButtonAction()
        {
            #region テストメール送信ON/OFF状態

            // These nested branches only write a debug log that pairs the in-session test result
            // (sendStatus) with the stored IsEnableSend status; no state changes here.
            if (sendStatus == SendStatus.Success)
            {
                if (IsEnableSend.Value == SendStatus.Success)
                {
                    LogSingleton.Instance.Debug($"テストメール送信状況：Success～IsEnableSend：Success");
                }
                else if (IsEnableSend.Value == SendStatus.Failed)
                {
                    LogSingleton.Instance.Debug($"テストメール送信状況：Success～IsEnableSend：Failed");
                }
                else
                {
                    LogSingleton.Instance.Debug($"テストメール送信状況：Success～IsEnableSend：None");
                }
            }
            else if (sendStatus == SendStatus.Failed)
            {
                if (IsEnableSend.Value == SendStatus.Success)
                {
                    LogSingleton.Instance.Debug($"テストメール送信状況：Failed～IsEnableSend：Success");
                }
                else if (IsEnableSend.Value == SendStatus.Failed)
                {
                    LogSingleton.Instance.Debug($"テストメール送信状況：Failed～IsEnableSend：Failed");
                }
                else
                {
                    LogSingleton.Instance.Debug($"テストメール送信状況：Failed～IsEnableSend：None");
                }
            }
            else
            {
                LogSingleton.Instance.Debug($"テストメール送信状況：None");
            }

            #endregion

            // Reloading puts the stored values back into the fields, discarding unsaved edits and
            // resetting sendStatus to None before the modal is closed.
            _LoadSetting();

            // 処理完了を伝える
            ModalDelegateModel.ModalDelegate(false);
        }

        /// <summary>
        /// 設定ファイル（「メール通知設定（メール通知設定ファイル）」）読込
        /// </summary>
        private void _LoadSetting()
        {
            // Loads the account's ciphered notify settings and copies their deciphered values into
            // the bound properties. Cancel calls it, and so does every navigation into the modal.
            var notifySettingModelRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            var messageDialogController = new MessageDialogController(InjectionModel);
            var notifyModel = new CipheredNotifySettingModel();
            // A missing or undeserialisable file shows a file-open error dialog and writes a fresh
            // default model to disk. notifyModel then stays the new empty instance, so the fields
            // receive its defaults. Any other exception is logged by the outer catch and rethrown
            // to the caller.
            try
            {
                try
                {
                    // notifyModel is replaced only when LoadDefault returns normally.
                    notifyModel = notifySettingModelRepository.LoadDefault(InjectionModel.AccountId);
                }
                catch (FileNotExistException e)
                {
                    // メール通知設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    // If this default write itself throws, the outer catch logs the error and
                    // rethrows it.
                    notifySettingModelRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    // メール通知設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    notifySettingModelRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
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
            // Each assigned value that differs from the current one fires the constructor's
            // subscription, which updates _model and clears IsEnableSaveButton.
            ServerName.Value = notifyModel.UncipheredServerName;
            UserName.Value = notifyModel.UncipheredUserName;
            Password.Value = notifyModel.UncipheredPassword;
            SendFromAddress.Value = notifyModel.UncipheredSendFromAddress;
            SendToAddress1.Value = notifyModel.UncipheredSendToAddress1;
            SendToAddress2.Value = notifyModel.UncipheredSendToAddress2;
            // Port is stored as an int and shown as text, e.g. 587 becomes "587".
            Port.Value = notifyModel.Port.ToString();
            IsEnableSsl.Value = notifyModel.IsEnableSsl;
            // IsEnableSend receives the stored status, which a completed Save sets to Success; in
            // this class it is read only by the cancel debug log.
            IsEnableSend.Value = notifyModel.IsEnableSend;

            // テストメール送信状態
            sendStatus = SendStatus.None;
        }

        /// <summary>
        /// クリックイベント：保存ボタン
        /// </summary>
        private async void _OnClickSaveAction()
        {
            // サービス起動制御
            if (!AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
            {
                // 処理完了を伝える
                ModalDelegateModel.ModalDelegate(false);
                return;
            }

            // The stored notify settings are copied into notifyModel so that values not edited on
            // this screen, such as IsEnableMailNotify, are carried over when the model is written
            // back.
            var repository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
            var notifyModel = new CipheredNotifySettingModel();
            // Backup settings are read only so the status of each backup source can be checked
            // below. They are written only when their file is missing or unreadable.
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSetting = new BackupSettingModel();
            var messageDialogController = new MessageDialogController(InjectionModel);
            // A missing or unreadable file is replaced with defaults, and the new default model is
            // used. Any other load error reaches the outer catch, which shows a write-failure
            // dialog and then continues with whatever was copied so far.
            try
            {
                try
                {
                    notifyModel.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    // メール通知設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    // エラーな緊急手段として上書き保存する
                    repository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    // メール通知設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    // エラーな緊急手段として上書き保存する
                    repository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
                try
                {
                    backupSetting.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    // バックアップ元設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    // エラーな緊急手段として上書き保存する
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    // バックアップ元設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    // エラーな緊急手段として上書き保存する
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                // その他のエラーの場合
                LogSingleton.Instance.Error(e);
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
            }

            #region 整合性チェック

            // Each backup source reports its auto-backup status asynchronously; the checks run
            // concurrently and are awaited together.
            var tasks = new List<Task<EachAutoBackupStatusCode>>();
            foreach (var backupSource in backupSetting.BackupSourceList)
            {
                tasks.Add(backupSource.GetAutoBackupStatusCode());
            }
            var results = await Task.WhenAll(tasks);
            // The settings are written only if every source reports None. With an empty
            // BackupSourceList, All returns true and saving goes ahead. Any other status shows the
            // "cannot save" message and nothing is written.
            if (results.All(x => x == EachAutoBackupStatusCode.None))
            {
                // ---「メール通知設定（メール通知設定ファイル）」作成・設定---
                notifyModel.SetServerNameWithCipher(ServerName.Value);
                notifyModel.SetUserNameWithCipher(UserName.Value);
                notifyModel.SetPasswordWithCipher(Password.Value);
                notifyModel.SetSendFromAddressWithCipher(SendFromAddress.Value);
                notifyModel.SetSendToAddress1WithCipher(SendToAddress1.Value);
                notifyModel.SetSendToAddress2WithCipher(SendToAddress2.Value);
                // If Port does not parse, port stays 0 and 0 is stored.
                var parseResult = int.TryParse(Port.Value, out var port);
                notifyModel.Port = port;
                notifyModel.IsEnableSsl = IsEnableSsl.Value;
                // IsEnableSend is stored as Success because the Save button is enabled only after
                // a successful test mail.
                notifyModel.IsEnableSend = SendStatus.Success;

                // 「バックアップ作成をメールで通知する」状態にする。
                if (!notifyModel.IsEnableMailNotify)
                {
                    // The info log is written only when notification was previously off, so
                    // repeated saves do not repeat it.
                    notifyModel.IsEnableMailNotify = true;

                    LogSingleton.Instance.Info(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.I_COMMON_090003__自動バックアップ設定__通知をONに設定));
                }

                try
                {
                    // A failed write is logged and shown as a dialog. The modal is closed after
                    // the branch in either case.
                    repository.SaveDefault(notifyModel, InjectionModel.AccountId);
                    LogSingleton.Instance.Info(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.I_COMMON_090005__自動バックアップ設定__設定完了ボタンを押下));
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                }
            }
            else
            {
                // 整合性エラー
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_070002__メール通知設定__テストメール未送信のため保存不可);
            }

            // 処理完了を伝える
            ModalDelegateModel.ModalDelegate(false);

            #endregion
        }

        /// <summary>
        /// クリックイベント：テスト送信ボタン
        /// </summary>
        private async void _OnClickSendTestMailAction()
        {
            // inProgress records whether the progress ring was shown. The finally block hides the
            // ring only in that case, so an exception before it appears leaves IsVisibleProgress
            // untouched.
            var inProgress = false;

            var messageDialogController = new MessageDialogController(InjectionModel);

            // _IsValid shows its own dialog. Returning here happens before the try, so button
            // states and sendStatus stay as they were.
            if (!_IsValid(ServerName.Value, UserName.Value, Password.Value, SendFromAddress.Value, SendToAddress1.Value, SendToAddress2.Value, Port.Value))
            {
                return;
            }

            try
            {
                // メール通知設定（メール通知設定ファイル）
                var notifyModel = new CipheredNotifySettingModel();
                // The test uses a model built fresh from the current field values, not the stored
                // file, so unsaved edits are what gets tested.
                notifyModel.SetServerNameWithCipher(ServerName.Value);
                notifyModel.SetUserNameWithCipher(UserName.Value);
                notifyModel.SetPasswordWithCipher(Password.Value);
                notifyModel.SetSendFromAddressWithCipher(SendFromAddress.Value);
                notifyModel.SetSendToAddress1WithCipher(SendToAddress1.Value);
                notifyModel.SetSendToAddress2WithCipher(SendToAddress2.Value);
                var port = 0;
                // _IsValid only checked that Port is non-empty, so text such as "abc" yields port
                // 0 here.
                var canParse = int.TryParse(Port.Value, out port);
                notifyModel.Port = port;
                notifyModel.IsEnableSsl = IsEnableSsl.Value;

                // 「接続設定（接続設定ファイル）」を取得
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                var connectSetting = new CipheredConnectSettingModel();
                try
                {
                    // Connect settings are loaded under a fixed key rather than the account id. On
                    // a missing or unreadable file a default is saved, and the default
                    // connectSetting is passed on to the mail controller.
                    connectSetting.Copy(connectSettingRepository.LoadDefault(""));
                }
                catch (FileNotExistException e)
                {
                    // 接続設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    // エラーな緊急手段として上書き保存する
                    connectSettingRepository.SaveDefault(new CipheredConnectSettingModel(), "");
                }
                catch (MessagePackSerializationException e)
                {
                    // 接続設定ファイル読み込みの読み込みが失敗した場合
                    LogSingleton.Instance.Error(e);
                    // エラーな緊急手段として上書き保存する
                    connectSettingRepository.SaveDefault(new CipheredConnectSettingModel(), "");
                }
                catch (Exception)
                {
                    // Other load errors leave the try and land in the general catch below, which
                    // shows a send-failure dialog.
                    throw;
                }

                var progressParam = new NavigationParameters();
                progressParam.Add("Message", "テストメール送信中");
                // The progress region shows a sending message. The cancel, test and save buttons
                // are then disabled so none of them can start while the send is awaited.
                RegionManager.RequestNavigate("ProgressRegion", nameof(ProgressRing.Views.ProgressRingView), progressParam);

                IsEnableCancelButton.Value = false;
                IsEnableSendTestMailButton.Value = false;
                IsEnableSaveButton.Value = false;
                IsVisibleProgress.Value = true;
                inProgress = true;
                var controller = new MailNotifyController();
                // A false result is reported in the else branch, while thrown exceptions are
                // sorted by the catch blocks below.
                var sendResult = await controller.SendTestMail(notifyModel, connectSetting);
                if (sendResult)
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_PROF0210_090002__自動バックアップ設定__テストメール送信完了_設定完了ボタン通知);

                    LogSingleton.Instance.Info(MessagesForUsersExtension.GenerateMessage(MessagesForUsers.I_PROF0210_090001__自動バックアップ設定__テストメール送信完了));

                    // This is the only path that enables Save; the finally block then turns it
                    // into sendStatus Success.
                    IsEnableSaveButton.Value = true;
                }
                else
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);

                    IsEnableSaveButton.Value = false;
                }
            }
            catch (AuthenticationException ex)
            {
                // 認証（接続）失敗の場合
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_140003__メール送信失敗__認証失敗);

                IsEnableSaveButton.Value = false;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // The disconnect message is chosen only when the direct inner exception is exactly
                // a SocketException, compared by type equality. Deeper nesting or other types fall
                // back to the generic failure message.
                if (ex.InnerException != null &&
                    (ex.InnerException.GetType() == typeof(SocketException)))
                {
                    // メールサーバ接続失敗の場合
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断);
                }
                else
                {
                    // その他の場合
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                }

                IsEnableSaveButton.Value = false;
            }
            finally
            {
                // sendStatus is derived from the save button rather than from sendResult. It is
                // Success only if the send succeeded and no field edit cleared the button while
                // the send was awaited.
                if (!IsEnableSaveButton.Value)
                {
                    sendStatus = SendStatus.Failed;
                }
                else
                {
                    sendStatus = SendStatus.Success;
                }
                // Cancel and test are re-enabled on every outcome, including exceptions.
                IsEnableCancelButton.Value = true;
                IsEnableSendTestMailButton.Value = true;

                // プログレス非表示
                if (inProgress)
                {
                    IsVisibleProgress.Value = false;
                    inProgress = false;
                }
            }
        }

        /// <summary>
        /// 入力値の検証
        /// </summary>
        /// <param name="serverName">サーバー名（ホスト名）</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="sendFromAddress">送信元メールアドレス</param>
        /// <param name="sendToAddress1">送信先メールアドレス１</param>
        /// <param name="sendToAddress2">送信先メールアドレス２</param>
        /// <param name="port">ポート番号</param>
        /// <returns>True：入力値OK、False：入力値NG</returns>
        private bool _IsValid(string serverName, string userName, string password, string sendFromAddress, string sendToAddress1, string sendToAddress2, string port)
        {
            // Rules are checked in order: required fields first, then the sender, then each
            // non-empty recipient. The first failing rule shows one dialog and the method returns
            // false.
            var messageDialogController = new MessageDialogController(InjectionModel);

            // 全てのアカウント情報がセットされていない場合
            if (string.IsNullOrEmpty(serverName) ||
                string.IsNullOrEmpty(userName) ||
                string.IsNullOrEmpty(password) ||
                string.IsNullOrEmpty(sendFromAddress) ||
                (string.IsNullOrEmpty(sendToAddress1) && string.IsNullOrEmpty(sendToAddress2)) ||
                string.IsNullOrEmpty(port))
            {
                // At least one recipient is enough; an empty first address with a filled second
                // passes. The message shown here is the generic send-failure one.
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);

                return false;
            }
            // 送信元アドレスがフォーマット不正の場合
            if (!_IsValidMailAddress(sendFromAddress))
            {
                // The sender must pass the format checks in _IsValidMailAddress.
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0210_090001__自動バックアップ設定__メールアドレス形式が不一致);

                return false;
            }
            // 送信先アドレス１がフォーマット不正の場合
            if (!string.IsNullOrEmpty(sendToAddress1) && !_IsValidMailAddress(sendToAddress1))
            {
                // Recipients are format-checked only when non-empty, so one of the two may be left
                // blank.
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0210_090001__自動バックアップ設定__メールアドレス形式が不一致);

                return false;
            }
            // 送信先アドレス２がフォーマット不正の場合
            if (!string.IsNullOrEmpty(sendToAddress2) && !_IsValidMailAddress(sendToAddress2))
            {
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0210_090001__自動バックアップ設定__メールアドレス形式が不一致);

                return false;
            }

            // Reaching here means every required field is present and every given address passed
            // the format checks.
            return true;
        }

        /// <summary>
        /// メールアドレスが正しいフォーマットか
        /// </summary>
        /// <param name="mailAddress">メールアドレス</param>
        /// <returns>正しいフォーマットか</returns>
        private bool _IsValidMailAddress(string mailAddress)
        {
            // テキストに入力された文字数が最大数を超えていないかどうかを判定する
            if (mailAddress.Length > ApiConstFactory.Const.MAIL_ADDRESS_CHARACTER_LIMIT)
            {
                // Length is checked first, against a limit taken from ApiConstFactory.
                return false;
            }

            // ちゃんとした形式になっているかどうか
            if (!System.Text.RegularExpressions.Regex.IsMatch(mailAddress, @"[^\s]+@[^\s]+"))
            {
                // Regex.IsMatch finds a match anywhere in the text. This only requires some run of
                // non-whitespace, an @, then non-whitespace.
                return false;
            }

            // アドレスの文字チェック
            if (!System.Text.RegularExpressions.Regex.IsMatch(mailAddress, @"[a-zA-Z0-9!#$%&'*+/=?^_`{|}~.-]+@[a-zA-Z0-9-]+[.]+[a-z]"))
            {
                return false;
            }

            // メールアドレスの先頭と末尾に[.]と[-]を使用しない
            if (mailAddress[0].ToString() == "." || mailAddress[mailAddress.Length - 1].ToString() == "." || mailAddress[0].ToString() == "-" || mailAddress[mailAddress.Length - 1].ToString() == "-")
            {
                return false;
            }

            // With more than one @, only the text between the first and second @ is treated as the
            // domain in the checks below.
            var userString = mailAddress.Split("@")[0];
            var domainString = mailAddress.Split("@")[1];

            // ドメイン部分(@の後ろ)に[..][.]は使ってはならない
            // "." ドットはドメインの最初の文字として出てきてはいけないという制約があるらしいよ
            // "domain." または "domain..com" とする記載は間違い
            if (domainString.IndexOf("..") > 0 || domainString.IndexOf(".") == 0)
            {
                // IndexOf("..") > 0 catches a double dot after the first character, and
                // IndexOf(".") == 0 catches a leading dot. So "a@b..com" and "a@.b.com" both fail.
                return false;
            }

            // 英語以外の文字がアドレス内に含まれていないかどうか
            if (!System.Text.RegularExpressions.Regex.IsMatch(domainString, @"[a-zA-Z]"))
            {
                // The domain part must contain at least one ASCII letter.
                return false;
            }

            // Only an address that passed every check above returns true.
            return true;
        }

        /// <summary>
        /// オブジェクトのメモリを解放
        /// デストラクタでメモリが開放されなかった場合、メモリを解放する処理が行われる
        /// </summary>
        public void Dispose()
        {
            // Disposing these reactive properties and commands completes them, which ends the
            // subscriptions made in the constructor.
            IsEnableApi.Dispose();
            IsVisibleProgress.Dispose();
            ServerName.Dispose();
            UserName.Dispose();
            Password.Dispose();
            SendFromAddress.Dispose();
            SendToAddress1.Dispose();
            SendToAddress2.Dispose();
            Port.Dispose();
            IsEnableSsl.Dispose();

            OnClickCancelButtonCommand.Dispose();
            OnClickSendTestMailCommand.Dispose();
            OnClickSaveCommand.Dispose();
            OnLoadedCommand.Dispose();
        }

        /// <summary>
        /// 対象のナビゲーションでの移動が行われたとき
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // ModalContainerから呼び出された場合のみ初期化を行う
            if (InjectionModel != null)
            {
                // Each navigation into the modal reloads the stored settings, enables cancel and
                // test, and disables save, so a test mail is required before saving. When
                // InjectionModel has not been injected, this setup is skipped.
                _LoadSetting();

                IsEnableCancelButton.Value = true;
                IsEnableSendTestMailButton.Value = true;
                IsEnableSaveButton.Value = false;
            }
        }

        /// <summary>
        /// 対象のナビゲーションでの移動が行われたとき
        /// </summary>
        /// <param name="navigationContext"></param>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this existing instance for every navigation
            // request, so state is refreshed by OnNavigatedTo rather than by creating a new view
            // model.
            return true;
        }

        /// <summary>
        /// 移動する前のページから移動されてきたときの処理を行うメソッド
        /// 不要であれば　空実装でいい
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
    }
}
