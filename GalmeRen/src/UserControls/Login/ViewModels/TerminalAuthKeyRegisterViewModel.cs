/*
 * View model for the screen where the user enters a terminal auth key. The Next command runs the
 * whole registration flow and the Back command returns to LoginView. The flow shows a progress
 * view, then loads or creates the ciphered connect setting for InjectionModel.AccountId. It sends
 * the key through the authentication controller with retry and stores the returned TerminalAuthId
 * both in InjectionModel and in the saved setting. The next view then depends on the
 * _isAgreedImportantSubject flag set in OnNavigatedTo, the mail address, the backup setting and
 * whether an old tool folder exists, while API errors are mapped by status and error code to
 * message dialogs.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Authentication;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.Login.Models;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.IO;
using System.Net;
using System.Reactive;
using System.Windows.Controls;
using Unity;
using static GalmeRen.Core.Repositories.SettingFileRepositoryFactory;

namespace GalmeRen.UserControls.Login.ViewModels
{
    /// <summary>
    /// INavigationAware lets Prism pass navigation parameters into OnNavigatedTo. IDisposable
    /// releases the reactive properties and commands.
    /// </summary>
    public class TerminalAuthKeyRegisterViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// Unity fills these [Dependency] properties after construction, so they are still null
        /// inside the constructor and are only usable in the command handlers and navigation
        /// callbacks.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Shared session state: AccountId, SessionId and MailAddress are read here, and
        /// TerminalAuthId is written after a successful registration.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Created once per view model by the factory. Its ExecRegisterTerminalAuthKey performs the
        /// registration call.
        /// </summary>
        private AuthenticationControllerBase _authController = AuthenticationControllerFactory.Create();

        /// <summary>
        /// Never changed, so every Debug log call in this class passes true for isForcedOutputLog.
        /// </summary>
        private bool _isForcedOutputLog = true;

        /// <summary>
        /// 重要事項説明画面から遷移して来たかどうか
        /// (重要事項説明画面には、一度"再送付"して遷移して来たか、それともログイン処理結果として無理矢理遷移して来たか、
        ///  2パターンあり、再送付して遷移して来ていれば前バージョン引継ぎ要否画面へ遷移したい)
        /// </summary>
        private bool _isAgreedImportantSubject = false;

        public ReactiveProperty<string> TerminalAuthKey { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<bool> IsEnabledNextButton { get; set; } = new ReactiveProperty<bool>();

        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OnClickNextButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ReactiveProperty publishes its current value on subscribe, so the key watcher runs once
        /// immediately. For example, a null key gives IsEnabledNextButton false before the user
        /// types anything.
        /// </summary>
        public TerminalAuthKeyRegisterViewModel()
        {
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
            OnClickNextButtonCommand.Subscribe(_ => _OnClickNextButtonAction());

            //テキストボックスの値変更を監視して、登録ボタン活性/非活性切替処理の呼び出し
            TerminalAuthKey.Subscribe(x => _ModifyTerminalAuthKey(x));
        }

        /// <summary>
        /// 端末認証キーを適用して、登録ボタンを活性/非活性に切り替える処理
        /// </summary>
        /// <param name="value"></param>
        private void _ModifyTerminalAuthKey(string value)
        {
            //なにか入力されていれば登録ボタンを活性に、未入力か空文字列ならば登録ボタンを非活性に
            IsEnabledNextButton.Value = !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// 「登録」ボタン押下時の処理
        /// </summary>
        private async void _OnClickNextButtonAction()
        {
            try
            {
                // Switches the region to the progress view before any file or network work. The
                // error handlers below step the journal back after this navigation.
                RegionManager.RequestNavigate("ContentRegion", "ProgressRingView");

                //アカウント連携リポジトリ
                CipheredConnectSettingModelRepository connectSettingRepository = CreateCipheredConnectSettingModelRepository();

                // Both models start as empty instances so the catch blocks have something to fill
                // in. If LoadDefault throws, connectSetting is never reassigned and remains this
                // empty one.
                CipheredAccountConnectSettingModel accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
                try
                {
                    connectSetting = connectSettingRepository.LoadDefault();
                    // The entry returned here is the object whose terminal auth id is set after
                    // registration succeeds.
                    accountConnectSettingModel = connectSetting.FindByAccountId(InjectionModel.AccountId);
                }
                catch (FileNotExistException ex)
                {
                    // A missing file is treated as first use. A new entry holding the ciphered
                    // account id is added and the setting is saved at once, so the registration
                    // call receives a setting that contains this account.
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    //ファイルが存在しない場合、アカウント連携済みモデルは無い旨ログ出力し、そのまま先へ進む
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    // An unreadable file gets the same recovery as a missing one: a fresh entry
                    // for the account is added and saved with SaveDefault.
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    //ファイルが開けなかったため、アカウント連携済みモデルは無い旨ログ出力し、そのまま先へ進む
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    // Any other load failure propagates to the outer catch blocks.
                    throw;
                }

                //登録APIのチェックへ
                TerminalAuthKeyRegisterResponseModel response = new TerminalAuthKeyRegisterResponseModel();
                // CommonUtil may run this lambda more than once. The response is captured from the
                // last run, and the same connectSetting is passed each time together with the
                // session id.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    response = await _authController.ExecRegisterTerminalAuthKey(
                    new TerminalAuthKeyRegisterRequestModel
                    {
                        TerminalAuthKey = TerminalAuthKey.Value,
                    },
                    InjectionModel.SessionId,
                    connectSetting);
                });
                // A null response ends the handler after logging, with no id stored and no further
                // navigation.
                if (response is null)
                {
                    LogSingleton.Instance.Debug("レスポンスがnull", isForcedOutputLog: _isForcedOutputLog);
                    return;
                }

                //端末認証IDをモデルとファイルにセット
                InjectionModel.TerminalAuthId = response.TerminalAuthId;
                // Sets the ciphered id on the account entry, then persists the whole connect
                // setting.
                accountConnectSettingModel.SetTerminalAuthIdWithCipher(response.TerminalAuthId);
                connectSettingRepository.SaveDefault(connectSetting);

                //1つ前の画面で必須説明確認が未済判定となった場合は、重要説明事項の画面へ送る
                if (!_isAgreedImportantSubject)
                {
                    // If the important matter screen was not agreed before reaching this view, it
                    // is shown next with its check box visible, and the rest of the flow is
                    // skipped.
                    NavigationParameters param = new NavigationParameters();
                    param.Add("IsVisibleCheckBox", true);
                    RegionManager.RequestNavigate("ContentRegion", "ImportantMatterDescriptionView", param);
                    return;
                }

                //遷移パターンとしては登録ボタンまでが連携初回であり、連携初回時はメールアドレスが常にnullの為、
                //メールアドレスの有無を判定して処理を分ける。（インポートの場合は、インポート直前のログイン処理で先にメールアドレスの登録を挟むので分ける必要は無い）
                if (string.IsNullOrWhiteSpace(InjectionModel.MailAddress))
                {
                    // Without a mail address the user registers one first, and the backup and old
                    // tool checks below are not reached.
                    RegionManager.RequestNavigate("ContentRegion", "MailAddressRegistrationView");
                    return;
                }
                else
                {
                    //バックアップ設定リポジトリ
                    BackupSettingModelRepository backupSettingRepository = CreateBackupSettingModelRepository();

                    BackupSettingModel backupSettingModel = new BackupSettingModel();
                    try
                    {
                        // If loading fails, backupSettingModel stays the freshly constructed
                        // instance. The IsInitialized check below then sees its default state,
                        // while defaults are also written to file.
                        backupSettingModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                        //ファイルが存在しない場合は、バックアップ設定の初期値を反映して保存して先へ進む
                        backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                        //ファイルが開けなかったため、バックアップ設定の初期値を反映して保存して先へ進む
                        backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    //バックアップ設定が初期化済みの場合はメニュー画面へ
                    if (backupSettingModel.IsInitialized)
                    {
                        // An initialized backup setting means setup is complete, so the flow goes
                        // straight to the main menu.
                        RegionManager.RequestNavigate("ContentRegion", "MainMenuView");
                        return; 
                    }

                    //以下、アプリ初回利用時の設定
                    //旧ツールのバックアップ先パス：\\<大会社コード>\<アカウントID> （旧ツールはディレクティブの変数が使えなくて値が固定されてる）
                    string oldToolSettingBasePath = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH ,OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);
                    // The path joins the old tool base directory, the company code and the account
                    // id. An existing folder sends the user to the inheritance choice; otherwise
                    // they go to backup destination setup.
                    if (Directory.Exists(oldToolSettingBasePath))
                    {
                        //旧ツールの日報等が存在する場合
                        //前バージョン引継ぎ要否画面へ
                        RegionManager.RequestNavigate("ContentRegion", "OldToolInheritPreferenceView");
                    }
                    else
                    {
                        //バックアップ先フォルダ設定画面へ
                        NavigationParameters param = new NavigationParameters();
                        // IsInitialSetting tells the backup destination screen that it is part of
                        // first-time setup.
                        param.Add("IsInitialSetting", true);
                        RegionManager.RequestNavigate("ContentRegion", "BackupDestinationPreferenceView", param);
                    }
                }
            }
            catch (ApiErrorException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
                //既に登録済みの端末認証キーの場合(登録APIと照合して未一致の場合)
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    // NotFound shows an invalid-key message, using the contract-holder variant in
                    // OEM mode. It then falls through to the journal step below.
                    MessagesForUsers message = CoreConstFactory.Const.APP_MODE != AppMode.OEM ? MessagesForUsers.E_PROA0270_090001__ログイン失敗__端末認証失敗_端末認証キーが無効 : MessagesForUsers.E_PROA0270_090002__ログイン失敗__端末認証失敗_端末認証キーが無効及び契約者へ問い合わせ;
                    messageDialogController.ShowDialogAndWriteLog(DialogService, message);
                }
                // For Conflict, the error code picks the message. Codes other than the ones
                // checked here show no dialog but still step back.
                if (ex.StatusCode == HttpStatusCode.Conflict)
                {
                    //他プロセスが0~6日の期間で利用済みの場合
                    if (ex.XFBSErrorCode == XFBSErrorCode._74_MoreThanWeek)
                    {
                        MessagesForUsers message = MessagesForUsers.E_PROA0270_070001__ログイン失敗__端末認証失敗_過去6日以内に他の端末で使用;
                        messageDialogController.ShowDialogAndWriteLog(DialogService, message);
                    }
                    //static(又はtransitional)が存在する、tenantの役員ユーザーが登録しようとした、の2パターン
                    if (ex.XFBSErrorCode == XFBSErrorCode._21_ResourceExist || ex.XFBSErrorCode == XFBSErrorCode._9_Prohibition)
                    {
                        // These two codes send the user back to LoginView after the dialog and
                        // return, so the journal step at the end is skipped.
                        MessagesForUsers message = CoreConstFactory.Const.APP_MODE != AppMode.OEM ? MessagesForUsers.E_COMMON_090022__ログイン失敗__端末認証失敗_無効なプラン : MessagesForUsers.E_COMMON_090022__ログイン失敗__端末認証失敗_無効なプラン;
                        messageDialogController.ShowDialogAndWriteLog(DialogService, message);
                        RegionManager.RequestNavigate("ContentRegion", "LoginView");
                        return;
                    } 
                }
                // Every other ApiErrorException, including NotFound and the week code, ends by
                // stepping the ContentRegion journal back one entry.
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
            }
            catch (Exception ex)
            {
                // An unexpected error is logged, the journal steps back, and the exception is
                // rethrown out of this async void handler, which raises it on the captured
                // synchronization context.
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                throw;
            }
        }

        /// <summary>
        /// 戻るボタン押下時の処理
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            // Back always returns to LoginView, however this screen was reached.
            RegionManager.RequestNavigate("ContentRegion", "LoginView");
        }

        #region ライフサイクルメソッド
        /// <summary>
        /// Releases the reactive properties and commands created for this view model, ending their
        /// subscriptions.
        /// </summary>
        public void Dispose()
        {
            TerminalAuthKey.Dispose();

            IsEnabledNextButton.Dispose();
            OnClickBackButtonCommand.Dispose();
            OnClickNextButtonCommand.Dispose();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // An absent or non-bool value becomes false through the as bool? cast and ?? false.
            // Only a true flag lets a successful registration skip the important matter screen.
            _isAgreedImportantSubject = navigationContext.Parameters["IsAgreedImportantSubject"] as bool? ?? false;

            //画面生成時に端末認証キーを空にする
            TerminalAuthKey.Value = string.Empty;
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation, which is why
        /// OnNavigatedTo resets both the flag and the key each time.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
