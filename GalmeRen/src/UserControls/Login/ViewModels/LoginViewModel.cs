/*
 * Drives the sign-in screen: it binds the entry fields and button commands, lets the user pick a
 * connection method, keeps that choice in the ciphered connect-setting file and runs the sign-in
 * flow. The constructor restores the saved ID, password and protocol, then calls _UpdateView to
 * set the title and button visibility; when the view loads with a non-blank ID and password, the
 * login action starts by itself. The login action checks input, may ask the background service
 * over gRPC to update hosts or release execution rights, calls the authentication controller,
 * fills the shared InjectionModel and then picks the next screen in ContentRegion. API failures
 * are mapped by HTTP status and error code to a dialog, captcha mode, the lock screen or a change
 * of the saved protocol.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Repositories.User;
using GalmeRen.API.Utils;
using GalmeRen.Const;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Authentication;
using GalmeRen.Core.Controllers.ExternalInformation;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Login.Models;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Helpers;
using GalmeRen.Utils.Toasts;
using Grpc.Core;
using MessagePack;
using Notification.Wpf;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive.Disposables;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml;
using Unity;

namespace GalmeRen.UserControls.Login.ViewModels;

/// <summary>
/// ログイン画面の制御クラス
/// </summary>
class LoginViewModel : BindableBase, IDisposable, IJournalAware, INavigationAware
{
    #region プロパティ

    /// <summary>
    /// Dispatcher
    /// </summary>
    private Dispatcher _dispatcher;

    /// <summary>
    /// リージョンマネージャー
    /// </summary>
    [Dependency]
    public IRegionManager RegionManager { get; set; }

    /// <summary>
    /// ダイアログサービス
    /// </summary>
    [Dependency]
    public IDialogService DialogService { get; set; }

    /// <summary>
    /// モーダル制御用デリゲートインスタンス
    /// </summary>
    [Dependency]
    public ModalDelegateModel ModalDelegateModel { get; set; }

    /// <summary>
    /// アプリケーション共通依存性インスタンス
    /// </summary>
    [Dependency]
    public CommonInjectionModel InjectionModel { get; set; }

    /// <summary>
    /// ユーザーポリシーページ制御用デリゲートインスタンス
    /// </summary>
    [Dependency]
    public UpdateWindowsControlDelegateModel UpdateControlDelegateModel { get; set; }

    /// <summary>
    /// アプリケーション動作モード
    /// </summary>
    public ReactiveProperty<AppMode> AppMode => new(CoreConstFactory.Const.APP_MODE, ReactivePropertyMode.Default);

    /// <summary>
    /// Model
    /// </summary>
    private LoginModel _model = new();

    /// <summary>
    /// 認証コントローラークラス
    /// </summary>
    private AuthenticationControllerBase _authController = AuthenticationControllerFactory.Create();

    /// <summary>
    /// ログ出力強制フラグ
    /// </summary>
    private bool _isForcedOutputLog = true;

    /// <summary>
    /// Toast表示を管理するクラス
    /// </summary>
    private readonly NotificationManager _notificationManager = new();

    /// <summary>
    /// アプリケーションタイトル
    /// </summary>
    public ReactiveProperty<string> Title { get; } = new();

    /// <summary>
    /// FBAアカウント
    /// </summary>
    public ReactiveProperty<string> LoginId { get; } = new();

    /// <summary>
    /// FBAパスワード
    /// </summary>
    public ReactiveProperty<string> Password { get; } = new();

    /// <summary>
    /// 接続先で選択されているインターネットプロトコル
    /// </summary>
    public ReactiveProperty<InternetProtocolType> InternetProtocolType { get; } = new();

    /// <summary>
    /// キャプチャエリアの表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleCaptchaArea { get; } = new();

    /// <summary>
    /// キャプチャ認証ID
    /// </summary>
    public ReactiveProperty<string> CaptchaAuthId { get; } = new();

    /// <summary>
    /// キャプチャ画像取得URL
    /// </summary>
    public ReactiveProperty<string> CaptchaUrl { get; } = new();

    /// <summary>
    /// IPv6プリファレンス設定リンクの表示状態
    /// </summary>
    public ReactiveProperty<bool> ShouldShowIPv6Setting { get; } = new();

    /// <summary>
    /// 拠点光回線認証またはVPNが選択されているか
    /// </summary>
    public ReactiveProperty<bool> IsWestLineAuthOrVPN { get; } = new();

    /// <summary>
    /// ギガらくアプリAiO認証ボタンの表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleAiOButton { get; } = new();

    /// <summary>
    /// ギガらくアプリAiO認証ボタン以外の表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleOtherThanAiOButton { get; } = new();

    /// <summary>
    /// 拠点光回線認証ボタンの表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleWestAreaButton { get; } = new();

    /// <summary>
    /// 東エリア回線認証ボタンの表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleEastAreaLineAuthButton { get; } = new();

    /// <summary>
    /// 拠点光回線認証ボタンの表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleWestAreaVPNButton { get; } = new();

    /// <summary>
    /// 東エリア回線認証ボタンの表示状態
    /// </summary>
    public ReactiveProperty<bool> IsVisibleEastAreaVPNButton { get; } = new();

    /// <summary>
    /// コントロールの有効状態
    /// </summary>
    public ReactiveProperty<bool> IsEnableControl { get; set; } = new();

    /// <summary>
    /// Loadedイベントのコマンド
    /// </summary>
    public ReactiveCommand OnLoadedCommand { get; } = new();

    /// <summary>
    /// 画像更新ボタンをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickRefreshButtonCommand { get; } = new();

    /// <summary>
    /// ログインボタンをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickLoginButtonCommand { get; } = new();

    /// <summary>
    /// プロキシ設定リンクをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickProxySettingLinkCommand { get; } = new();

    /// <summary>
    /// リマインダーリンクをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickReminderLinkCommand { get; } = new();

    /// <summary>
    /// IPv6設定リンクをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickIPv6SettingButtonCommand { get; } = new();

    /// <summary>
    /// 端末認証へ切り替えをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickChangeTerminalAuthorizationButtonCommand { get; } = new();

    /// <summary>
    /// 回線認証へ切り替えをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickChangeLineAuthorizationButtonCommand { get; } = new();

    /// <summary>
    /// ギガらくアプリへ切り替えをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickChangeInternetButtonCommand { get; } = new();

    /// <summary>
    /// 大容量バックアップ専用ツールへ切り替えをクリックした時のコマンド
    /// </summary>
    public ReactiveCommand OnClickChangeNetworkButtonCommand { get; } = new();

    /// <summary>
    /// ボタンを押下したときの処理：AiOの場合
    /// </summary>
    public ReactiveCommand OnClickAiOButtonCommand { get; } = new();

    /// <summary>
    /// ボタンを押下したときの処理：AiO以外の場合
    /// </summary>
    public ReactiveCommand OnClickOtherThanAiOButtonCommand { get; } = new();

    /// <summary>
    /// ボタンを押下したときの処理：東エリアZTNA認証
    /// </summary>
    public ReactiveCommand OnClickWestAreaButtonCommand { get; } = new();

    /// <summary>
    /// ボタンを押下したときの処理：東エリア回線認証
    /// </summary>
    public ReactiveCommand OnClickEastAreaLineAuthButtonCommand { get; } = new();

    /// <summary>
    /// ボタンを押下したときの処理：東エリアVPNの場合
    /// </summary>
    public ReactiveCommand OnClickWestAreaVPNButtonCommand { get; } = new();

    /// <summary>
    /// ボタンを押下したときの処理：東エリアVPNの場合
    /// </summary>
    public ReactiveCommand OnClickEastAreaVPNButtonCommand { get; } = new();

    /// <summary>
    /// ビューモデルインスタンスが保有する「破棄が必要な」インスタンスのコレクション
    /// </summary>
    private CompositeDisposable _disposables = new();

    #endregion

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public LoginViewModel()
    {
        // 初期化処理
        Title.Subscribe(x => _ModifyTitle(x))
            .AddTo(_disposables);
        // Each Subscribe copies the reactive value into _model. In the default ReactiveProperty
        // mode the current value is also pushed once at subscription, so _model starts in step
        // with the properties. Every subscription is added to _disposables.
        LoginId.Subscribe(x => _ModifyLoginId(x))
            .AddTo(_disposables);
        Password.Subscribe(x => _ModifyPassword(x))
            .AddTo(_disposables);
        IsVisibleCaptchaArea.Subscribe(x => _ModifyCaptchaAreaVisibility(x))
            .AddTo(_disposables);
        CaptchaAuthId.Subscribe(x => _ModifyCaptchaAuthId(x))
            .AddTo(_disposables);
        CaptchaUrl.Subscribe(x => _ModifyCaptchaUrl(x))
            .AddTo(_disposables);

        // イベント紐づけ処理
        OnLoadedCommand.Subscribe(_ => _OnLoadedAction())
            .AddTo(_disposables);
        // The commands only forward to private actions. The login action is async void, so the
        // command returns at its first await and its outcome is not reported back to the caller.
        OnClickLoginButtonCommand.Subscribe(_ => _OnClickLoginButtonAction())
            .AddTo(_disposables);
        OnClickRefreshButtonCommand.Subscribe(_ => _OnClickRefreshButtonAction())
            .AddTo(_disposables);
        OnClickProxySettingLinkCommand.Subscribe(_ => _OnClickProxySettingLinkAction())
            .AddTo(_disposables);
        OnClickReminderLinkCommand.Subscribe(_ => _OnClickReminderLinkAction())
            .AddTo(_disposables);
        OnClickIPv6SettingButtonCommand.Subscribe(_ => _OnClickIPv6SettingButtonAction())
            .AddTo(_disposables);
        OnClickChangeTerminalAuthorizationButtonCommand.Subscribe(_ => _OnClickChangeTerminalAuthorizationButtonAction())
            .AddTo(_disposables);
        OnClickChangeLineAuthorizationButtonCommand.Subscribe(_ => _OnClickChangeLineAuthorizationButtonAction())
            .AddTo(_disposables);
        OnClickChangeInternetButtonCommand.Subscribe(_ => _OnClickChangeInternetButtonAction())
            .AddTo(_disposables);
        OnClickChangeNetworkButtonCommand.Subscribe(_ => _OnClickChangeNetworkButtonAction())
            .AddTo(_disposables);
        OnClickAiOButtonCommand.Subscribe(_ => _OnClickAiOButtonAction())
            .AddTo(_disposables);
        OnClickOtherThanAiOButtonCommand.Subscribe(_ => _OnClickOtherThanAiOButtonAction())
            .AddTo(_disposables);
        OnClickWestAreaButtonCommand.Subscribe(_ => _OnClickWestAreaButtonAction())
            .AddTo(_disposables);
        OnClickEastAreaLineAuthButtonCommand.Subscribe(_ => _OnClickEastAreaLineAuthButtonAction())
            .AddTo(_disposables);
        OnClickWestAreaVPNButtonCommand.Subscribe(_ => _OnClickWestAreaVPNButtonAction())
            .AddTo(_disposables);
        OnClickEastAreaVPNButtonCommand.Subscribe(_ => _OnClickEastAreaVPNButtonAction())
            .AddTo(_disposables);

        // ログイン情報保存設定を読み込む
        _dispatcher = Dispatcher.CurrentDispatcher;
        // Restores the saved credentials. A missing file, or one MessagePack cannot read, is
        // replaced with an empty default so the fields stay blank; any other error is logged and
        // rethrown out of the constructor.
        var loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
        var loginSetting = new CipheredLoginSettingModel();
        try
        {
            // Copy fills the local model from the loaded one; LoginId falls back to empty when no
            // ID is stored.
            loginSetting.Copy(loginSettingRepository.LoadDefault());
            LoginId.Value = loginSetting?.UncipheredLoginId ?? string.Empty;
            // A password of only whitespace is not restored, so Password stays unset and
            // _OnLoadedAction does not start an automatic sign-in.
            if (!string.IsNullOrWhiteSpace(loginSetting?.UncipheredPassword))
            {
                Password.Value = loginSetting?.UncipheredPassword;
            }
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
        }
        catch (MessagePackSerializationException ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            throw;
        }

        // 接続先保存設定のIPプロトコル選択値を読み込む
        var settingFilePath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "ConnectSetting.msg");
        // The protocol is read only when ConnectSetting.msg exists under LOCAL_FILE_BASE_DIR_PATH;
        // without that file the initial protocol is shown and nothing is written here.
        if (File.Exists(settingFilePath))
        {
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new CipheredConnectSettingModel();
            try
            {
                connectSetting.Copy(connectSettingRepository.LoadDefault()); // 接続先保存設定を読み込む
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                // A missing or unreadable file is rewritten from the fresh model, and that model's
                // protocol then goes through the range check below like a loaded one.
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }
            // The screen value is set before validation and replaced below only when the stored
            // value is unset or out of range.
            InternetProtocolType.Value = connectSetting.InternetProtocol;

            // 接続先設定に未設定または範囲外の値が設定されている場合は初期値に切り替える
            if (connectSetting.InternetProtocol == default(GalmeRen.API.Const.InternetProtocolType)
                || (int)connectSetting.InternetProtocol > 5)
            {
                // An unset protocol (0), or any value of 6 or more, is replaced with the
                // initial protocol and saved back. Such a value therefore never reaches the login
                // call.
                connectSetting.InternetProtocol = InitialInternetProtocolTypeFactory.Create();
                connectSettingRepository.SaveDefault(connectSetting);
                InternetProtocolType.Value = connectSetting.InternetProtocol;
            }
        }
        else
        {
            // Nothing is saved on this path; the file is first written by a later action that
            // saves connect settings. Both branches end in _UpdateView with shouldShowWestAreaVPN
            // true, so in VPN mode the West-area VPN button is the one shown first.
            InternetProtocolType.Value = InitialInternetProtocolTypeFactory.Create();
        }

        // ビューを初期化する
        _UpdateView(InternetProtocolType.Value, true);
    }

    /// <summary>
    /// ログインボタンの制御を初期化
    /// </summary>
    private void _OnLoadedAction()
    {
        // Automatic sign-in runs only when both fields are non-blank. The login action shows the
        // progress view before its first await, so controls are enabled here while that view is
        // already in ContentRegion.
        if (!string.IsNullOrWhiteSpace(LoginId.Value) && !string.IsNullOrWhiteSpace(Password.Value))
        {
            // ログイン情報保存設定のFBAアカウント・パスワードが保存されている場合はログインボタンを押下する
            _OnClickLoginButtonAction();
        }
        // ログイン画面での操作は許可する
        IsEnableControl.Value = true;
    }

    #endregion

    #region プライベートメソッド

    /// <summary>
    /// プロパティ「アプリケーションタイトル」を変更する
    /// </summary>
    /// <param name="value">設定する値</param>
    private void _ModifyTitle(string value) => _model.Title = value;

    /// <summary>
    /// プロパティ「FBAアカウント」を変更する
    /// </summary>
    /// <param name="value">設定する値</param>
    private void _ModifyLoginId(string value) => _model.LoginId = value;

    /// <summary>
    /// プロパティ「FBAパスワード」を変更する
    /// </summary>
    /// <param name="value">設定する値</param>
    private void _ModifyPassword(string value) => _model.Password = value;

    /// <summary>
    /// プロパティ「キャプチャエリアの表示状態」を変更する
    /// </summary>
    /// <param name="value">設定する値</param>
    private void _ModifyCaptchaAreaVisibility(bool value) => _model.IsVisibleCaptchaArea = value;

    /// <summary>
    /// プロパティ「キャプチャ認証ID」を変更する
    /// </summary>
    /// <param name="value">設定する値</param>
    private void _ModifyCaptchaAuthId(string value) => _model.CaptchaAuthId = value;

    /// <summary>
    /// プロパティ「キャプチャ画像取得URL」を変更する
    /// </summary>
    /// <param name="value">設定する値</param>
    private void _ModifyCaptchaUrl(string value) => _model.CaptchaUrl = value;

    /// <summary>
    /// 画像更新ボタンを押下したときの処理
    /// </summary>
    private async void _OnClickRefreshButtonAction()
    {
        // Fetches a new captcha. It loads the connect settings, or writes a default holding the
        // current protocol when the file is missing or unreadable, applies the protocol chosen on
        // screen without saving it, and asks the auth controller for a new image id and URL. Every
        // exception is logged and rethrown out of this async void handler.
        try
        {
            // 接続先保存設定を初期化する
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new CipheredConnectSettingModel
            {
                InternetProtocol = InternetProtocolType.Value
            };
            try
            {
                // LoadDefault replaces the reference, so on success the preset protocol is
                // discarded; it is put back from the screen value just below.
                connectSetting = connectSettingRepository.LoadDefault();
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch
            {
                throw;
            }

            // 現在選択されているインターネットプロトコル選択値を接続先保存設定に反映する
            connectSetting.InternetProtocol = InternetProtocolType.Value;

            // ImageId is kept only in _model for the next login request, while CaptchaUrl goes to
            // the bound property so the view can show the image.
            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                // 画像認証ID取得
                var captchaIdResponseModel = await _authController.ExecGetCaptchaId(connectSetting);
                _model.ImageId = captchaIdResponseModel.ImageId;
                CaptchaUrl.Value = captchaIdResponseModel.CaptchaUrl;
            });
        }
        catch (ApiErrorException ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            throw;
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            throw;
        }
    }

    /// <summary>
    /// ログインボタンを押下したときの処理
    /// </summary>
    private async void _OnClickLoginButtonAction()
    {
        // 画像認証が必要な場合のエラー処理
        var controller = new MessageDialogController(InjectionModel);
        // Entry point for the login button, automatic sign-in and navigation with LoginExecute. In
        // captcha mode an empty answer stops here with the required-field warning, before the
        // progress view is shown, so the user stays on the form.
        if (IsVisibleCaptchaArea.Value)
        {
            // 画像認証の回答が入力されていない場合はエラー
            if (string.IsNullOrEmpty(CaptchaAuthId.Value))
            {
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_COMMON_070003__ログイン失敗__必須項目が未入力);
                return;
            }
        }

        // From here the form is replaced by the progress ring. The failure paths below navigate
        // back to LoginView and pass LoginId, which OnNavigatedTo puts back into the field.
        var progressParam = new NavigationParameters();
        progressParam.Add("Message", "ログイン中");
        RegionManager.RequestNavigate("ContentRegion", "ProgressRingView", progressParam);

        // ImageId comes from the last captcha fetch and is empty when none was requested; the
        // captcha answer is whatever was typed, possibly empty outside captcha mode.
        var model = new LoginRequestModel
        {
            LoginId = LoginId.Value,
            Password = Password.Value,
            ImageId = _model.ImageId,
            ImageAuthentication = CaptchaAuthId.Value,
        };

        // 接続先保存設定を読み込む
        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        // A placeholder until the account id is known; it is replaced by the entry found or added
        // after the login call.
        var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
        var connectSetting = new CipheredConnectSettingModel();
        try
        {
            // Loads the saved settings so the account entries in them are kept. A missing or
            // unreadable file is rewritten empty and sign-in goes on with the empty model.
            connectSetting.Copy(connectSettingRepository.LoadDefault());
        }
        catch (FileNotExistException ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            connectSettingRepository.SaveDefault(connectSetting);
        }
        catch (MessagePackSerializationException ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            connectSettingRepository.SaveDefault(connectSetting);
        }
        catch (Exception ex)
        {
            // Other read errors are not rethrown here, unlike in the constructor: the user sees
            // the system-error dialog and returns to LoginView with the ID kept.
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
            var paramReturnLogin = new NavigationParameters();
            paramReturnLogin.Add("LoginId", model.LoginId);
            RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
            return;
        }

        // 現在選択されているインターネットプロトコル選択値を接続先保存設定に反映する
        connectSetting.InternetProtocol = InternetProtocolType.Value;

        // IPv6の場合、IPv6が利用可能かチェックを行う
        if (connectSetting.InternetProtocol == GalmeRen.API.Const.InternetProtocolType.IPv6)
        {
            // IPv6 readiness check. Only interfaces that are up are looked at, and the first one
            // decides: with an IPv6 unicast address the loop stops and sign-in continues,
            // otherwise the IPv6-required dialog shows and the screen returns to LoginView. When
            // no interface is up the loop does not run and the check passes.
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var adapter in interfaces.Where(x => x.OperationalStatus == OperationalStatus.Up))
            {
                var properties = adapter.GetIPProperties();
                if (properties.UnicastAddresses.Any(x => x.Address.AddressFamily == AddressFamily.InterNetworkV6))
                {
                    break;
                }
                else
                {
                    // The dialog is shown before navigating back, and the method ends before any
                    // server call is made.
                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090018__ログイン失敗__IPv6設定が無効_IPv6設定が必要);
                    var paramReturnLogin = new NavigationParameters();
                    paramReturnLogin.Add("LoginId", model.LoginId);
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                    return;
                }
            }
        }

        // OEM版かつ回線認証の場合は、サービスのホスト設定を更新する
        if (CoreConstFactory.Const.APP_MODE == GalmeRen.Core.Const.AppMode.OEM && connectSetting.InternetProtocol ==
            GalmeRen.API.Const.InternetProtocolType.IPv6)
        {
            // In OEM mode with IPv6, the background service updates its host settings before the
            // login call. If the service cannot be reached, it is started or restarted in the same
            // way as the release below. The 10-second wait applies even when the service is not
            // registered, and then the update is tried once more. A second failure shows
            // AnErrorOccured and returns to the login screen.
            try
            {
                // 認証サービスへホスト設定切替を試行する
                var grpcClient = GrpcClientSingleton.Instance.Client;
                // The reply is not read; only whether the call throws RpcException matters for the
                // steps below.
                var result = await grpcClient.ExecUpdateHostsSettingAsync(new());

            }
            // サービスとの疎通ができなかった場合
            catch (RpcException ex)
            {
                LogSingleton.Instance.Error(ex, isForcedOutputLog: false);
                //サービスが停止していた場合はサービスを起動する(10秒待機)
                var serviceController = new AppServiceController();
                if (serviceController.IsRegisteredService())
                {
                    if (!serviceController.IsRunning())
                    {
                        LogSingleton.Instance.Info("サービス停止中を検知：サービス起動実施", isForcedOutputLog: false);
                        serviceController.Start();
                    }
                    else
                    {
                        LogSingleton.Instance.Info("サービス起動中を検知：サービス再起動実施", isForcedOutputLog: false);
                        serviceController.Stop();
                        // A running service is restarted as Stop, a one-second pause, then Start.
                        await Task.Delay(TimeSpan.FromSeconds(1));
                        serviceController.Start();
                    }
                }
                await Task.Delay(TimeSpan.FromSeconds(10));

                try
                {
                    var grpcClient = GrpcClientSingleton.Instance.Client;
                    var result = await grpcClient.ExecUpdateHostsSettingAsync(new());
                }
                // 再試行でもサービスとの疎通ができなかった場合はログイン画面に戻す
                catch (RpcException retryEx)
                {
                    LogSingleton.Instance.Error(retryEx, isForcedOutputLog: false);
                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    var paramReturnLogin = new NavigationParameters();
                    paramReturnLogin.Add("LoginId", model.LoginId);
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                    return;
                }
            }
        }

        try
        {
            // ログイン処理を実施する：接続できない場合は5回まで再試行する
            var loginResponse = new LoginResponseModel();
            // counter counts failed attempts. Only an HttpRequestException whose inner exception
            // is a SocketException is retried, after a 5-second pause; once counter reaches 5 the
            // loop throws instead of calling again. Trace: five socket failures give five calls
            // and 25 seconds of waiting, then the communication-error dialog.
            var counter = 0;
            while (true)
            {
                if (counter >= 5)
                {
                    // This message text is compared in the HttpRequestException catch below to
                    // choose the communication-error dialog, so both places must use the same
                    // string.
                    throw new HttpRequestException("HttpRequest is retired");
                }
                try
                {
                    loginResponse = await _authController.ExecLogin(model, connectSetting);
                    break;
                }
                catch (HttpRequestException ex) when (ex.InnerException is SocketException)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    counter++;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and rethrown to the outer catches at once,
                    // without a retry.
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    throw;
                }
            }

            // アカウントIDを注入
            InjectionModel.LoginId = model.LoginId;
            // The shared InjectionModel now carries the session for later screens and API calls;
            // it is filled before the checks below, some of which can still send the user back to
            // LoginView.
            InjectionModel.SessionId = loginResponse.SessionId;
            InjectionModel.AccountId = loginResponse.AccountId;
            InjectionModel.MailAddress = loginResponse.Email;
            InjectionModel.IsAdmin = loginResponse.IsAdmin;
            InjectionModel.Plan = loginResponse.Plan;
            // Registration is compared with 1, so every other value, including 0, gives false.
            InjectionModel.IsRegistration = loginResponse.Registration == 1;
            LogSingleton.Instance.AccountId = loginResponse.AccountId;

            // 対象アカウントの接続設定を取得する（無い場合は追加する）
            try
            {
                // FindByAccountId throws GalmeRenAppException when this account has no entry yet.
                // The catch then adds a new entry that holds only the account id and saves the
                // file, so no terminal auth id is read for that account.
                accountConnectSettingModel = connectSetting.FindByAccountId(loginResponse.AccountId);
                InjectionModel.TerminalAuthId = accountConnectSettingModel.UncipheredTerminalAuthId;
            }
            catch (GalmeRenAppException ex)
            {
                // The new entry holds the account id in ciphered form, and the whole settings file
                // is saved at once, so the entry stays on disk even if sign-in stops later.
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                accountConnectSettingModel.SetLoggedInAccountIdWithCipher(loginResponse.AccountId);
                connectSetting.Models.Add(accountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch
            {
                throw;
            }

            // 対象アカウントの接続設定を再取得する（無い場合は追加する）
            try
            {
                // After the catch above has added the entry, this second lookup finds it and reads
                // its terminal auth id into InjectionModel.
                accountConnectSettingModel = connectSetting.FindByAccountId(loginResponse.AccountId);
                InjectionModel.TerminalAuthId = accountConnectSettingModel.UncipheredTerminalAuthId;
            }
            catch (GalmeRenAppException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                accountConnectSettingModel.SetLoggedInAccountIdWithCipher(loginResponse.AccountId);
                connectSetting.Models.Add(accountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch
            {
                throw;
            }

            // ログイン成功した場合
            if (loginResponse != null)
            {
                //排他による鍵の解放
                try
                {
                    // Releases the GUI execution rights through ExclusiveFuncController. When the
                    // service does not answer, it is started or restarted as for the hosts update
                    // and the release is tried once more after 10 seconds; a second RpcException
                    // is not caught here and reaches the general catch, which shows the
                    // system-error dialog and returns to LoginView.
                    ExclusiveFuncController.Instance.ReleaseGUIFuncExecutingRights();
                }
                catch (RpcException ex)
                {
                    //排他による鍵の解放に失敗した場合はサービスを再起動する
                    LogSingleton.Instance.Error(ex, isForcedOutputLog: false);
                    //サービスが停止していた場合はサービスを起動する(10秒待機)
                    var serviceController = new AppServiceController();
                    if (serviceController.IsRegisteredService())
                    {
                        if (!serviceController.IsRunning())
                        {
                            LogSingleton.Instance.Info("サービス停止中を検知：サービス起動実施", isForcedOutputLog: false);
                            serviceController.Start();
                        }
                        else
                        {
                            LogSingleton.Instance.Info("サービス起動中を検知：サービス再起動実施", isForcedOutputLog: false);
                            serviceController.Stop();
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            serviceController.Start();
                        }
                    }
                    await Task.Delay(TimeSpan.FromSeconds(10));
                    ExclusiveFuncController.Instance.ReleaseGUIFuncExecutingRights();
                }
                // 並列処理マネージャーを初期化する
                ParallelActionDispatcherSingleton.Initialize(APIMultiplicityUtil.GetMultiplicity(connectSetting));

                // 選択されたログイン方法とアカウントのプランが一致しない場合
                if ((connectSetting.InternetProtocol == GalmeRen.API.Const.InternetProtocolType.IPv4 &&
                        loginResponse.PROPlanType == ProPlanType.AiO)
                    || (connectSetting.InternetProtocol == GalmeRen.API.Const.InternetProtocolType.AiO_Internet &&
                        loginResponse.PROPlanType != ProPlanType.AiO))
                {
                    // The chosen login method does not fit the plan: either an AiO-plan account
                    // signed in with IPv4, or another account signed in with AiO_Internet. The
                    // injected account id is cleared and the saved method is switched, AiO to
                    // AiO_Network and all others to IPv6. The user is then sent back to sign in again.
                    InjectionModel.AccountId = string.Empty;
                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090022__ログイン失敗__端末認証失敗_無効なプラン);
                    if (connectSetting.InternetProtocol == GalmeRen.API.Const.InternetProtocolType.IPv4
                        && loginResponse.PROPlanType == ProPlanType.AiO)
                    {
                        // PROプランのアカウントが入力された場合
                        connectSetting.InternetProtocol = GalmeRen.API.Const.InternetProtocolType.AiO_Network;
                    }
                    else
                    {
                        // PROプラン以外のアカウントが入力された場合
                        connectSetting.InternetProtocol = GalmeRen.API.Const.InternetProtocolType.IPv6;
                    }
                    // Saved at once, so the next start and the next sign-in read the corrected
                    // method.
                    connectSettingRepository.SaveDefault(connectSetting);

                    // UIスレッドでログイン画面に遷移する
                    _dispatcher.Invoke(() =>
                    {
                        // _dispatcher was captured in the constructor; Invoke runs this navigation
                        // on that dispatcher's thread and waits until it has run.
                        var param = new NavigationParameters();
                        param.Add("LoginId", model.LoginId);
                        RegionManager.RequestNavigate("ContentRegion", "LoginView", param);
                    });

                    // After navigating back, the buttons are rebuilt for the new method; false
                    // makes the East-area VPN button the visible one in VPN mode.
                    _UpdateView(connectSetting.InternetProtocol, false);
                    return;
                }

                // セキュリティフォルダへのアクセスが許可されたアカウントであるか
                InjectionModel.IsEnabledSecurityFolderAccess = loginResponse.SecurityFolderAccess == 1;

                // 各モデルの共通情報にレスポンスの情報を注入
                InjectionModel.InternetProtocol = InternetProtocolType.Value;
                // InternetProtocol above comes from the screen value, which equals
                // connectSetting.InternetProtocol as set before the login call. The auth type
                // below follows from it: IPv4, AiO_Network and AiO_Internet give terminal auth,
                // any other value gives line auth. The save after that writes the protocol
                // together with any account entry added above.
                InjectionModel.UserName = loginResponse.Nickname;

                // 認証タイプを判定
                if (InternetProtocolType.Value == GalmeRen.API.Const.InternetProtocolType.IPv4
                    || InternetProtocolType.Value == GalmeRen.API.Const.InternetProtocolType.AiO_Network
                    || InternetProtocolType.Value == GalmeRen.API.Const.InternetProtocolType.AiO_Internet)
                {
                    // 端末認証の接続方式の場合は端末認証
                    InjectionModel.AuthType = AuthenticationType.TerminalAuth;
                }
                else
                {
                    // それ以外の場合は回線認証
                    InjectionModel.AuthType = AuthenticationType.LineAuth;
                }

                // インターネット接続選択値を保存
                connectSettingRepository.SaveDefault(connectSetting);

                // モードによって処理を分岐する：OEM版の場合
                if (AppMode.Value == GalmeRen.Core.Const.AppMode.OEM
                    && !string.IsNullOrWhiteSpace(loginResponse.OemEnterpriseCode))
                {
                    // APIリクエスト用の事業者情報モデルを作成する
                    var companyModel = new OEMCompanyModel
                    {
                        OemCompanyCode = loginResponse.OemEnterpriseCode,
                        ServiceId = loginResponse.ServiceIdentifier
                    };

                    // ログ出力先を事業者ごとに切り替える
                    LogSingleton.Instance.ChangeOutputPath(companyModel.OemCompanyCode, false);

                    // Only OEM mode with a non-blank enterprise code takes this branch, and the
                    // log output has just been switched to that company code. OEM mode without a
                    // code falls to the general branch below.
                    var externalInformationController = new OEMExternalInformationController();
                    // Errors from the external-information calls are not caught here; they pass
                    // through the finally block and reach the outer catches.
                    try
                    {
                        // リポジトリ初期化
                        var companyModelRepository = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();

                        // 保存済みの事業者情報の取得
                        var currentCompanyModel = new OEMCompanyModel();
                        try
                        {
                            // A missing or unreadable saved company model is only logged, leaving
                            // the empty model, so the comparison below counts this as a first
                            // login.
                            currentCompanyModel.Copy(companyModelRepository.LoadDefault());
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                        }
                        // First login means the returned company code differs from the saved one,
                        // for example when nothing was saved yet or the saved code belongs to
                        // another company.
                        var isFirstLogin = (companyModel.OemCompanyCode != currentCompanyModel.OemCompanyCode);
                        // 外部情報取得を実施する
                        await externalInformationController.FetchAndSaveCompanySetting(companyModel, InjectionModel, connectSetting);
                        //課金プランの設定
                        await externalInformationController.UpdateStragePlanStatus(InjectionModel, connectSetting);
                        
                        // 初回ログイン時
                        if (isFirstLogin)
                        {
                            // A first login for this company opens the user-policy screen with the
                            // agreement flag and the company model; SaveCompanyCode below is
                            // skipped on this path.
                            var param = new NavigationParameters();
                            param.Add("IsVisibleCheckBox", true);
                            param.Add("IsAgreedImportantSubject", loginResponse.IsAgreedImportantSubject);
                            param.Add("OEMCompanyModel", companyModel);
                            RegionManager.RequestNavigate("ContentRegion", "UserpolicyView", param);
                            return;
                        }
                        // 事業者コードを保存する
                        OEMCompanySingleton.Instance.SaveCompanyCode(companyModel);
                        //課金プラン更新
                        await externalInformationController.UpdateStragePlanStatus(InjectionModel, connectSetting);

                    }
                    finally
                    {
                        // モード別処理：OEM版の場合
                        UpdateControlDelegateModel.UpdateWindowsControlAction?.Invoke();
                        // Because these run in finally, the UserpolicyView return above and any
                        // thrown exception still refresh the window controls and start the
                        // service-side login. _ServiceLogin is async void and not awaited, so
                        // sign-in continues while the service reply is pending.
                        _ServiceLogin(model);
                    }
                }
                else
                {
                    // モード別処理：OEM版以外の場合
                    // 外部情報取得を実施する
                    try
                    {
                        var externalInformationController = new AzkExternalInformationController();
                        // In this branch a failed fetch is only logged and sign-in goes on.
                        await externalInformationController.FetchAndSaveCompanySetting(InjectionModel, connectSetting);
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    }

                    _ServiceLogin(model);
                }

                // 認証タイプが端末認証の場合
                if (InjectionModel.AuthType == AuthenticationType.TerminalAuth)
                {
                    // 端末認証IDを取得できなかった場合
                    if (!accountConnectSettingModel.HasTerminalAuthId())
                    {
                        // 正規利用者版の場合は行わない
                        if (CoreConstFactory.Const.APP_MODE != GalmeRen.Core.Const.AppMode.FormalUser)
                        {
                            // Terminal auth without a stored key: outside FormalUser mode the user
                            // is sent to register a key. In FormalUser mode nothing happens here
                            // and sign-in continues to the gates below.
                            var param = new NavigationParameters();
                            param.Add("IsAgreedImportantSubject", loginResponse.IsAgreedImportantSubject);
                            _dispatcher.Invoke(new Action(() =>
                            {
                                LogSingleton.Instance.Debug("端末認証キーが無かった", isForcedOutputLog: _isForcedOutputLog);
                                RegionManager.RequestNavigate("ContentRegion", "TerminalAuthKeyRegisterView", param);
                            }));
                            return;
                        }
                    }
                    else
                    {
                        // 正規利用者版以外の場合に実行
                        if (CoreConstFactory.Const.APP_MODE != GalmeRen.Core.Const.AppMode.FormalUser)
                        {
                            // 認証確認
                            try
                            {
                                // With a stored key, outside FormalUser mode, a user-information
                                // request checks the key. Its response is not read; only an
                                // ApiErrorException decides what follows. The request uses the
                                // protocol held in connectSetting.
                                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                                {
                                    var repository = new UserInformationRepository();
                                    var response = await repository.GetClient(connectSetting.InternetProtocol).GetAsync(InjectionModel);
                                });
                            }
                            catch (ApiErrorException ex)
                            {
                                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                                // For 401, error 66 shows the key-mismatch dialog and returns to
                                // LoginView, error 42 opens key registration, and any other 401
                                // code falls through so sign-in continues.
                                if (ex.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    if (ex.XFBSErrorCode == XFBSErrorCode._66_WrongTerminalKey)
                                    {
                                        if (CoreConstFactory.Const.APP_MODE != GalmeRen.Core.Const.AppMode.OEM)
                                        {
                                            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0270_090005__ログイン失敗__端末認証失敗_端末認証キーの不一致);
                                            var paramReturnLogin = new NavigationParameters();
                                            paramReturnLogin.Add("LoginId", model.LoginId);
                                            RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                                            return;
                                        }
                                        else
                                        {
                                            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0270_090005__ログイン失敗__端末認証失敗_端末認証キーの不一致);
                                            {
                                                var paramReturnLogin = new NavigationParameters();
                                                paramReturnLogin.Add("LoginId", model.LoginId);
                                                RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                                            }
                                            return;
                                        }
                                    }
                                    else if (ex.XFBSErrorCode == XFBSErrorCode._42_NonTerminalKey)
                                    {
                                        // Same registration screen and parameter as the
                                        // missing-key path above, run through the captured
                                        // dispatcher.
                                        var param = new NavigationParameters();
                                        param.Add("IsAgreedImportantSubject", loginResponse.IsAgreedImportantSubject);
                                        _dispatcher.Invoke(new Action(() =>
                                        {
                                            LogSingleton.Instance.Debug("端末認証キーが無かった", isForcedOutputLog: _isForcedOutputLog);
                                            RegionManager.RequestNavigate("ContentRegion", "TerminalAuthKeyRegisterView", param);
                                        }));
                                        return;
                                    }
                                }
                                else
                                {
                                    // "Conflict"かつ"TerminalAuthKeyRegistered"は、既にサーバに認証情報がある場合のエラー。
                                    if (ex.StatusCode == HttpStatusCode.Conflict && ex.XFBSErrorCode == XFBSErrorCode._21_ResourceExist)
                                    {
                                        // 正常とする
                                    }
                                    else
                                    {
                                        // その他のエラーはログイン画面に遷移
                                        var paramReturnLogin = new NavigationParameters();
                                        // Any non-401 error other than 409 with code 21 returns to
                                        // LoginView without a dialog.
                                        paramReturnLogin.Add("LoginId", model.LoginId);
                                        RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // The remaining gates run in order: important-subject agreement, then a registered
                // e-mail address, then backup settings. The first unmet gate opens its screen and
                // ends the method.
                if (!loginResponse.IsAgreedImportantSubject)
                {
                    var param = new NavigationParameters();
                    param.Add("IsVisibleCheckBox", true);
                    RegionManager.RequestNavigate("ContentRegion", "ImportantMatterDescriptionView", param);
                    return;
                }

                // メールアドレスが未登録の場合は未登録の画面に遷移する
                if (string.IsNullOrWhiteSpace(loginResponse.Email))
                {
                    RegionManager.RequestNavigate("ContentRegion", "MailAddressRegistrationView");
                    return;
                }

                // Backup settings are stored per account, keyed by the logged-in account id of the
                // entry found or added above.
                var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                var backupSettingModel = new BackupSettingModel();
                try
                {
                    backupSettingModel = backupSettingRepository.LoadDefault(accountConnectSettingModel.UncipheredLoggedInAccountId);
                }
                catch (FileNotExistException ex)
                {
                    // 初回起動、あるいはログイン情報を削除された場合
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    // The default is saved under the same account id the load used, and the fresh
                    // in-memory model is kept for the check below.
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), accountConnectSettingModel.UncipheredLoggedInAccountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), accountConnectSettingModel.UncipheredLoggedInAccountId);
                }
                catch
                {
                    throw;
                }

                // 設定済みの場合はメインメニュー、未設定の場合は初回引継ぎを行うための画面に遷移する
                if (backupSettingModel.IsInitialized)
                {
                    // A set-up account goes to the main menu, then gets a toast when the power
                    // policy will suspend the PC, and another when the service reports that a
                    // backup was skipped during sleep.
                    RegionManager.RequestNavigate("ContentRegion", "MainMenuView");
                    // PCがスリープする設定の場合、およびスリープ中にバックアップが実行されなかった場合はユーザに画面通知する
                    IndicatorToast indicatorToast = new IndicatorToast();
                    if (PowerPolicyHelper.WillBeSuspended())
                        indicatorToast.ShowMessageNotify(InjectionModel, RegionManager, MessagesForUsers.E_COMMON_090010__スリープチェック__ツールUI起動時にパソコンにスリープ設定がされている);

                    var grpcClient = GrpcClientSingleton.Instance.Client;
                    // This gRPC call is not guarded here; an RpcException reaches the general
                    // catch, which shows the system-error dialog and requests LoginView after
                    // MainMenuView was already requested.
                    var result = await grpcClient.CheckBackupOnSleepingAsync(new());
                    if (result.HasNotExecutedDuringSleep)
                    {
                        indicatorToast.BackupFaildNotify(InjectionModel, RegionManager);
                    }
                    return;
                }
                else
                {
                    // ［ContentRegion］から［BackupDestinationPreferenceView］または［OldToolInheritPreferenceView］に遷移する
                    var oldToolSettingBasePath = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH,
                                           OEMCompanySingleton.Instance.LoadCompanyCode(),
                                           InjectionModel.AccountId);
                    // 旧ツール設定ファイルの格納先にすでにファイルが存在する場合は［OldToolInheritPreferenceView］に遷移する
                    if (Directory.Exists(oldToolSettingBasePath))
                    {
                        // The path is EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, then the company
                        // code, then the account id; when that folder exists the
                        // inherit-preference screen opens.
                        RegionManager.RequestNavigate("ContentRegion", "OldToolInheritPreferenceView");
                    }
                    else
                    {
                        var param = new NavigationParameters();
                        param.Add("IsInitialSetting", true);
                        // Otherwise setup starts at the backup-destination screen with
                        // IsInitialSetting true.
                        RegionManager.RequestNavigate("ContentRegion", "BackupDestinationPreferenceView",param);
                    }
                    return;
                }

            }
            else
            {
                // Reached only when ExecLogin returned null, since loginResponse is otherwise the
                // call's result.
                _dispatcher.Invoke(new Action(() =>
                {
                    LogSingleton.Instance.Debug("ログインAPIのレスポンスがnullだった", isForcedOutputLog: _isForcedOutputLog);
                    var param = new NavigationParameters();
                    param.Add("LoginId", model.LoginId);
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", param);
                }));
            }
        }
        catch (InvalidApiResponseException ex)
        {
            // A malformed API response leads to ExecLogout before returning to LoginView; no
            // dialog is shown.
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            // ExecLogout is awaited before the navigation; if it throws, that exception leaves
            // this catch block.
            await _authController.ExecLogout();
            _dispatcher.Invoke(new Action(() =>
            {
                var param = new NavigationParameters();
                param.Add("LoginId", model.LoginId);
                RegionManager.RequestNavigate("ContentRegion", "LoginView", param);
            }));
        }
        catch (ApiErrorException ex)
        {
            // message holds at most one dialog, shown at the end; it stays null in cases that need
            // none, such as an account lock or the pass-through codes.
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);

            MessagesForUsers? message = null;
            // A 401 with error code 156 carries an XML body. An authority of "0" opens
            // WestLineActorView with the ID, the password and login_url; any other authority, or a
            // body that cannot be parsed, keeps the no-contract message. Trace: authority 0 goes
            // to WestLineActorView and returns; authority 1 continues and shows E_COMMON_090021.
            if (ex.StatusCode == HttpStatusCode.Unauthorized && (int)ex.XFBSErrorCode == 156)
            {
                var authority = string.Empty;
                var loginUrl = string.Empty;
                try
                {
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml(ex.ResponseBody);
                    // SelectSingleNode returns null for a missing node, so a body without these
                    // elements throws here and is only logged, leaving both strings empty.
                    authority = xml.SelectSingleNode("response/authority").InnerText;
                    loginUrl = xml.SelectSingleNode("response/login_url").InnerText;
                }
                catch (Exception exception)
                {
                    LogSingleton.Instance.Debug(exception, isForcedOutputLog: false);
                }

                if (authority == "0")
                {
                    // The information dialog comes first; WestLineActorView then receives the
                    // password as typed.
                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_COMMON_090001__ログイン失敗__回線認証失敗_画像認証API);
                    var paramWestLine = new NavigationParameters();
                    paramWestLine.Add("LoginId", model.LoginId);
                    paramWestLine.Add("Password", model.Password);
                    paramWestLine.Add("LoginUrl", loginUrl);
                    RegionManager.RequestNavigate("ContentRegion", "WestLineActorView", paramWestLine);
                    return;
                }
                else
                {
                    message = MessagesForUsers.E_COMMON_090021__ログイン失敗__回線認証失敗_契約なし;
                }
            }
            
            // Every other API error requests LoginView before the switches run. OnNavigatedTo in
            // this class clears the captcha fields and ImageId, so the captcha values set below
            // come after that request.
            _dispatcher.Invoke(new Action(() =>
            {
                var param = new NavigationParameters();
                param.Add("LoginId", model.LoginId);
                RegionManager.RequestNavigate("ContentRegion", "LoginView", param);
            }));

            if (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Under 401, codes 68 and 7 share the wrong-credentials message.
                switch (ex.XFBSErrorCode)
                {
                    case XFBSErrorCode._68_PasswordWrong:
                        message = MessagesForUsers.E_COMMON_090016__ログイン失敗__ログインIDまたはパスワードが誤っている;
                        break;
                    case XFBSErrorCode._7_NotRegistration:
                        message = MessagesForUsers.E_COMMON_090016__ログイン失敗__ログインIDまたはパスワードが誤っている;
                        break;

                    // "XFBS-AuthenticatorValidationValue" エラー処理
                    case XFBSErrorCode._38_AuthenticationMode:
                        message = MessagesForUsers.E_COMMON_090023__ログイン失敗__端末認証失敗_ログインIDまたはパスワードの不一致;
                        break;

                    // "XFBS-ImageAuthenticationRequireDetection" エラー処理
                    case XFBSErrorCode._39_ImageAuthenticationMode:
                        // Captcha mode: the captcha area is shown, the settings are reloaded with
                        // the screen protocol, and a new image id and URL are fetched. If that
                        // fetch fails, the system-error message is shown instead.
                        LogSingleton.Instance.Debug("キャプチャ認証モード開始", isForcedOutputLog: _isForcedOutputLog);

                        // コントローラの表示状態を"有効"に変更
                        IsVisibleCaptchaArea.Value = true;

                        // 接続先保存設定を読み込む
                        try
                        {
                            // The model is reset before loading, so a missing or unreadable file
                            // is rewritten holding the screen protocol, as in
                            // _OnClickRefreshButtonAction.
                            connectSetting = new CipheredConnectSettingModel
                            {
                                InternetProtocol = InternetProtocolType.Value
                            };
                            // The account entry is reset here as well; it is not read again in
                            // this method.
                            accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                            try
                            {
                                connectSetting = connectSettingRepository.LoadDefault();
                            }
                            catch (FileNotExistException e)
                            {
                                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                                connectSettingRepository.SaveDefault(connectSetting);
                            }
                            catch (MessagePackSerializationException e)
                            {
                                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                                connectSettingRepository.SaveDefault(connectSetting);
                            }
                            catch
                            {
                                throw;
                            }

                            // 現在選択されているインターネットプロトコル選択値を接続先保存設定に反映する
                            connectSetting.InternetProtocol = InternetProtocolType.Value;

                            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                // 画像認証ID取得
                                var captchaIdResponseModel = await _authController.ExecGetCaptchaId(connectSetting);
                                _model.ImageId = captchaIdResponseModel.ImageId;
                                CaptchaUrl.Value = captchaIdResponseModel.CaptchaUrl;
                            });
                        }
                        catch (ApiErrorException exOfCaptcha)
                        {
                            LogSingleton.Instance.Debug(exOfCaptcha, isForcedOutputLog: _isForcedOutputLog);
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        }
                        catch (Exception e)
                        {
                            LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        }
                        break;

                    // "XFBS-ForceImageAuthenticationRequireDetection" エラー処理
                    case XFBSErrorCode._40_ForceImageMode:
                        // Forced captcha mode runs the same steps as code 39.
                        LogSingleton.Instance.Debug("強制キャプチャ認証モード開始", isForcedOutputLog: _isForcedOutputLog);

                        // コントローラの表示状態を"有効"に変更
                        IsVisibleCaptchaArea.Value = true;

                        // 接続先保存設定を読み込む
                        try
                        {
                            connectSetting = new CipheredConnectSettingModel
                            {
                                InternetProtocol = InternetProtocolType.Value
                            };
                            accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                            try
                            {
                                connectSetting = connectSettingRepository.LoadDefault();
                            }
                            catch (FileNotExistException e)
                            {
                                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                                connectSettingRepository.SaveDefault(connectSetting);
                            }
                            catch (MessagePackSerializationException e)
                            {
                                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                                connectSettingRepository.SaveDefault(connectSetting);
                            }
                            catch
                            {
                                throw;
                            }

                            // 現在選択されているインターネットプロトコル選択値を接続先保存設定に反映する
                            connectSetting.InternetProtocol = InternetProtocolType.Value;

                            // 画像認証ID取得
                            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                var captchaIdResponseModel = await _authController.ExecGetCaptchaId(connectSetting);
                                _model.ImageId = captchaIdResponseModel.ImageId;
                                CaptchaUrl.Value = captchaIdResponseModel.CaptchaUrl;
                            });
                        }
                        catch (ApiErrorException exOfCaptcha)
                        {
                            LogSingleton.Instance.Debug(exOfCaptcha, isForcedOutputLog: _isForcedOutputLog);
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        }
                        catch (Exception e)
                        {
                            LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        }
                        break;

                    // "XFBS-AccountLock" エラー処理
                    case XFBSErrorCode._41_AccountLock:
                        // FBAアカウントがロックされた場合
                        var accountRemainingTime = ex.ResponseHeaders.Where(x => x.Key == "X-FBS-Account-Remaining-Time").FirstOrDefault();
                        // The remaining time comes from the X-FBS-Account-Remaining-Time header.
                        // When it is absent, FirstOrDefault gives the default pair, the case
                        // breaks and, with message still null, no dialog appears.
                        if (accountRemainingTime.Equals(default(KeyValuePair<string, IEnumerable<string>>)))
                        {
                            break;
                        }

                        var param = new NavigationParameters();
                        // Only the first header value is passed on; LoginLockView is requested
                        // after the LoginView navigation above.
                        param.Add("AccountRemainingTime", accountRemainingTime.Value.FirstOrDefault());

                        RegionManager.RequestNavigate("ContentRegion", "LoginLockView", param);
                        break;
                    // Code 45 shows the invalid-plan message and handles the method by mode:
                    // FormalUser keeps it and only rebuilds the view, OEM forces IPv4 and saves
                    // it, other modes force IPv6 and save it.
                    case XFBSErrorCode._45_NoProfileInformation:
                        message = MessagesForUsers.E_COMMON_090022__ログイン失敗__端末認証失敗_無効なプラン;
                        switch (AppMode.Value)
                        {
                            case GalmeRen.Core.Const.AppMode.FormalUser:
                                _UpdateView(connectSetting.InternetProtocol, false);
                                break;
                            case GalmeRen.Core.Const.AppMode.OEM:
                                // OEM版の場合は強制的に端末認証(IPv4)に変更する
                                connectSetting.InternetProtocol = GalmeRen.API.Const.InternetProtocolType.IPv4;
                                connectSettingRepository.SaveDefault(connectSetting);
                                _UpdateView(GalmeRen.API.Const.InternetProtocolType.IPv4, false);
                                break;
                            default:
                                // それ以外の場合は強制的に回線認証(IPv6)に変更する
                                connectSetting.InternetProtocol = GalmeRen.API.Const.InternetProtocolType.IPv6;
                                connectSettingRepository.SaveDefault(connectSetting);
                                _UpdateView(GalmeRen.API.Const.InternetProtocolType.IPv6, false);
                                break;
                        }
                        break;
                    // Code 4 forces and saves IPv4 in every mode, then rebuilds the buttons for
                    // it.
                    case XFBSErrorCode._4_InvalidTerminal:
                        message = MessagesForUsers.E_COMMON_090022__ログイン失敗__端末認証失敗_無効なプラン;
                        connectSetting.InternetProtocol = GalmeRen.API.Const.InternetProtocolType.IPv4;
                        connectSettingRepository.SaveDefault(connectSetting);
                        _UpdateView(GalmeRen.API.Const.InternetProtocolType.IPv4, false);
                        break;
                    // Codes 36, 12 and 156 need no action here; 156 keeps the message chosen from
                    // the XML above.
                    case XFBSErrorCode._36_Unattested:
                        break;
                    case XFBSErrorCode._12_LineAuthenticationFailure:
                        break;
                    case XFBSErrorCode code when (int)code == 156:
                        break;
                    default:
                        // Any other 401 code throws NotImplementedException from inside this catch
                        // block, so none of the later catches of the same try handle it.
                        throw new NotImplementedException($"該当するXFBSErrorCodeに関する処理が登録されていません[{ex.XFBSErrorCode}]");
                }
            }

            // "Conflict" エラー処理
            if(ex.StatusCode == HttpStatusCode.Conflict)
            {
                // For 409, code 27 maps to the required-field warning and code 5 to the
                // unconfirmed-address warning; any other 409 code throws in the same way.
                switch (ex.XFBSErrorCode)
                {

                    case XFBSErrorCode._27_Uninputted:
                        message = MessagesForUsers.W_COMMON_070003__ログイン失敗__必須項目が未入力;
                        break;
                    case XFBSErrorCode._5_ConflictState:
                        message = MessagesForUsers.W_COMMON_070004__ログイン失敗__メールアドレス未確認;
                        break;
                    default:
                        throw new NotImplementedException($"該当するXFBSErrorCodeに関する処理が登録されていません[{ex.XFBSErrorCode}]");
                }
            }

            // "ServiceUnavailableException" エラー処理
            if (ex.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // 503 sets the maintenance message whatever the error code.
                message = MessagesForUsers.E_COMMON_090015__システムエラー__メンテナンス中;
            }

            // メッセージ表示
            if (message is not null)
            {
                // APIの結果を判定してメッセージを表示する
                controller.ShowDialogAndWriteLog(DialogService, message.Value);
            }
        }
        catch(GalmeRenAppException ex)
        {
            // Application errors not handled inside the flow show the system-error dialog and
            // return to LoginView with the ID kept.
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
            var paramReturnLogin = new NavigationParameters();
            paramReturnLogin.Add("LoginId", model.LoginId);
            RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
        }
        catch (HttpRequestException ex)
        {
            // The dialog is chosen in order: the retry marker gives the communication error, an
            // AuthenticationException inside gives the unknown-issuer certificate error,
            // AiO_Network gives the not-connected message, and any other method gives the
            // no-contract message.
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            // エラーメッセージを出力
            if (ex.Message == "HttpRequest is retired")
            {
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生);
            }
            else if (ex.InnerException is AuthenticationException)
            {
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090001__通信失敗エラー__通信先サーバーの証明書が発行元不明);
            }
            else if (connectSetting.InternetProtocol == GalmeRen.API.Const.InternetProtocolType.AiO_Network)
            {
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_140001__通信失敗エラー__ネット接続未確立の疑い);
            }
            else
            {
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090021__ログイン失敗__回線認証失敗_契約なし);
            }
            var paramReturnLogin = new NavigationParameters();
            paramReturnLogin.Add("LoginId", model.LoginId);
            RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
        }
        catch (IllegalInternetProtocolException ex)
        {
            // インターネットプロトコル選択値が不正の場合は初期値に戻す
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            // An invalid protocol is reset to DEFAULT_INTERNET_PROTOCOL and saved before returning
            // to LoginView.
            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
            connectSetting.InternetProtocol = CoreConstFactory.Const.DEFAULT_INTERNET_PROTOCOL;
            connectSettingRepository.SaveDefault(connectSetting);
            RegionManager.RequestNavigate("ContentRegion", "LoginView", new NavigationParameters { { "LoginId", model.LoginId } });
            // After navigating, the buttons are rebuilt for the default protocol; false makes the
            // East-area VPN button the visible one in VPN mode.
            _UpdateView(connectSetting.InternetProtocol, false);
        }
        catch (Exception ex)
        {
            // Any exception not matched above ends in the system-error dialog and LoginView.
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            // エラーメッセージを出力
            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
            var paramReturnLogin = new NavigationParameters();
            paramReturnLogin.Add("LoginId", model.LoginId);
            RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
        }
    }

    /// <summary>
    /// ログイン時のサービス側でユーザーログインを行う処理
    /// </summary>
    private async void _ServiceLogin(LoginRequestModel? model)
    {
        // Asks the background service over gRPC to sign in with the same captcha id and answer; a
        // null model or null fields become empty strings. An unsuccessful reply sends the screen
        // back to LoginView through the captured dispatcher, possibly after the caller has already
        // moved on to another screen.
        var grpcClient = GrpcClientSingleton.Instance.Client;
        var imageAuthRequest = new ImageAuthRequest()
        {
            ImageId = model?.ImageId ?? string.Empty,
            ImageAuthentication = model?.ImageAuthentication ?? string.Empty
        };
        var serviceLogoutResult = await grpcClient.ExecLoginManuallyAsync(imageAuthRequest);
        if (!serviceLogoutResult.IsSuccess)
        {
            _dispatcher.Invoke(new Action(() =>
            {
                LogSingleton.Instance.Debug("ログインAPIのレスポンスがnullだった", isForcedOutputLog: _isForcedOutputLog);
                var param = new NavigationParameters();
                param.Add("LoginId", model.LoginId);
                RegionManager.RequestNavigate("ContentRegion", "LoginView", param);
            }));
        }
    }

    /// <summary>
    /// プロキシ設定リンクを押下したときの処理
    /// </summary>
    private void _OnClickProxySettingLinkAction()
    {
        var param = new NavigationParameters();
        param.Add("IsModalRegion", false);
        RegionManager.RequestNavigate("ContentRegion", "ProxyPreferenceView", param);
    }

    /// <summary>
    /// リマインダーリンクを押下したときの処理
    /// </summary>
    private void _OnClickReminderLinkAction()
    {
        // Opens the reminder page. The URLs come from the company settings file: in OEM mode only
        // after a non-blank code has been read from the OEM company file and registered, otherwise
        // directly. Missing or unreadable files are replaced with defaults; other errors are
        // logged and rethrown.
        var url = string.Empty;

        var companySettingRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
        var model = new CompanySettingModel();

        // 事業者設定リンクを取得する
        if (CoreConstFactory.Const.APP_MODE == GalmeRen.Core.Const.AppMode.OEM)
        {
            var companyModelRepository = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();
            var companyModel = new OEMCompanyModel();
            try
            {
                // Without a non-blank company code the company settings are not read, so the URLs
                // below come from the model as constructed.
                companyModel.Copy(companyModelRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                companyModelRepository.SaveDefault(new OEMCompanyModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                companyModelRepository.SaveDefault(new OEMCompanyModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }
            if (string.IsNullOrWhiteSpace(companyModel.OemCompanyCode))
            {
                LogSingleton.Instance.Debug("事業者コードの取得に失敗", isForcedOutputLog: _isForcedOutputLog);
            }
            else
            {
                // SetCompanyCode runs before the company settings are read, and the default file
                // below is written only when LoadCompanyCode then returns a non-blank code.
                OEMCompanySingleton.Instance.SetCompanyCode(companyModel);

                try
                {
                    model.Copy(companySettingRepository.LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        companySettingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        companySettingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    throw;
                }
            }
        }
        else
        {
            try
            {
                model.Copy(companySettingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                companySettingRepository.SaveDefault(new CompanySettingModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                companySettingRepository.SaveDefault(new CompanySettingModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }
        }

        // 取得したリンクを取得する
        url = InternetProtocolType.Value == GalmeRen.API.Const.InternetProtocolType.IPv4
            ? model.ReminderUrlIpv4
            : model.ReminderUrlIpv6;

        // Only IPv4 uses ReminderUrlIpv4; every other method uses ReminderUrlIpv6. With no stored
        // URL, OEM mode uses REMINDER_URL as it stands, and other modes put it as the path on the
        // base URL for the current protocol.
        if (string.IsNullOrEmpty(url))
        {
            if (CoreConstFactory.Const.APP_MODE == GalmeRen.Core.Const.AppMode.OEM)
            {
                url = UiConstFactory.Const.REMINDER_URL;
            }
            else
            {
                // UriBuilder keeps the scheme and host of the base URL and replaces only the path.
                var uriBuilder = new UriBuilder(UrlUtil.GetBaseUrl(InternetProtocolType.Value));
                uriBuilder.Path = UiConstFactory.Const.REMINDER_URL;
                // The page is then opened with UseShellExecute, so the system's default handler
                // for the URL opens it.
                url = uriBuilder.Uri.ToString();
            }
        }

        // リマインダーページを開く
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    /// <summary>
    /// IPv6設定リンクを押下したときの処理
    /// </summary>
    private void _OnClickIPv6SettingButtonAction()
    {
        // モーダル制御用デリゲートのモーダル表示メソッドを発行する
        ModalDelegateModel.ModalDelegate.Invoke(true);
        // モーダル制御用デリゲートのモーダル非表示プロパティにモーダル制御用デリゲートのモーダル非表示メソッドを代入する
        ModalDelegateModel.CloseModalDelegate = new CloseModalDelegate(_OnCloseIPv6SettingAction);

        // ログイン画面の操作を禁止する
        IsEnableControl.Value = false;
        // モーダルリージョンにIPv6設定画面を表示する
        RegionManager.RequestNavigate("ModalRegion", "IPv6PreferenceView");
    }

    /// <summary>
    /// IPv6設定画面終了メソッド
    /// </summary>
    private void _OnCloseIPv6SettingAction() => IsEnableControl.Value = true;

    /// <summary>
    /// 端末認証へ切り替えをクリックした時の処理
    /// </summary>
    private void _OnClickChangeTerminalAuthorizationButtonAction()
    {
        // Each switch handler rebuilds the buttons first and then saves the method, so a save
        // failure, which is rethrown, leaves the screen already switched.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.IPv4, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.IPv4);
    }

    /// <summary>
    /// 回線認証へ切り替えをクリックした時の処理
    /// </summary>
    private void _OnClickChangeLineAuthorizationButtonAction()
    {
        // Switches to IPv6 line auth; in PRO mode the AiO and West-area buttons stay visible and
        // the IPv6 link appears.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.IPv6, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.IPv6);
    }

    /// <summary>
    /// ギガらくアプリへ切り替えをクリックした時の処理
    /// </summary>
    private void _OnClickChangeInternetButtonAction()
    {
        // Switches to AiO_Internet; in PRO mode only the non-AiO button remains among the PRO
        // buttons.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.AiO_Internet, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.AiO_Internet);
    }

    /// <summary>
    /// 大容量バックアップ専用ツールへ切り替えをクリックしたときの処理
    /// </summary>
    private void _OnClickChangeNetworkButtonAction()
    {
        // Switches to AiO_Network, with the same button layout as AiO_Internet.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.AiO_Network, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.AiO_Network);
    }

    /// <summary>
    /// ギガらくアプリAiO認証ボタンを押下したときの処理
    /// </summary>
    private void _OnClickAiOButtonAction()
    {
        // Same effect as the switch to AiO_Network above.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.AiO_Network, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.AiO_Network);
    }

    /// <summary>
    /// ギガらくアプリAiO認証ボタン以外を押下したときの処理
    /// </summary>
    private void _OnClickOtherThanAiOButtonAction()
    {
        // Leaving AiO goes back to the protocol given by InitialInternetProtocolTypeFactory, for
        // both the view and the saved file.
        _UpdateView(InitialInternetProtocolTypeFactory.Create(), false);
        _UpdateConnectionSetting(InitialInternetProtocolTypeFactory.Create());
    }

    /// <summary>
    /// 東エリア拠点光回線認証VPNボタンを押下したときの処理
    /// </summary>
    private void _OnClickWestAreaButtonAction()
    {
        // Selects WestLine; in PRO mode _UpdateView then shows the East-area line-auth button and
        // the IPv6 setting link.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.WestLine, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.WestLine);
    }

    /// <summary>
    /// 東エリア回線認証ボタンを押下したときの処理
    /// </summary>
    private void _OnClickEastAreaLineAuthButtonAction()
    {
        // Goes back to IPv6 line auth from WestLine.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.IPv6, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.IPv6);
    }

    /// <summary>
    /// 東エリアZTNA認証ボタンを押下したときの処理
    /// </summary>
    private void _OnClickWestAreaVPNButtonAction()
    {
        // Same WestLine choice as the West-area button, but false makes the East-area VPN button
        // the visible one in VPN mode.
        _UpdateView(GalmeRen.API.Const.InternetProtocolType.WestLine, false);
        _UpdateConnectionSetting(GalmeRen.API.Const.InternetProtocolType.WestLine);
    }

    /// <summary>
    /// 東エリアVPN認証ボタンを押下したときの処理
    /// </summary>
    private void _OnClickEastAreaVPNButtonAction()
    {
        // Passing true switches back: in VPN mode the West-area VPN button shows again and the
        // East-area one hides, with the initial protocol.
        _UpdateView(InitialInternetProtocolTypeFactory.Create(), true);
        _UpdateConnectionSetting(InitialInternetProtocolTypeFactory.Create());
    }

    /// <summary>
    /// 画面内エリアのエラートーストを表示する
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">メッセージ</param>
    private void _ErrorToastInWindowAction(string title, string message)
    {
        // Builds an error toast that the manager shows in the area named WindowArea for five
        // seconds.
        var content = new NotificationContent
        {
            Title = title,
            Message = message,
            Type = NotificationType.Error,
        };
        _notificationManager.Show(content, "WindowArea", TimeSpan.FromSeconds(5));
    }

    /// <summary>
    /// ビューの表示を更新する
    /// </summary>
    /// <param name="internetProtocolType">新しいIPプロトコル設定</param>
    /// <param name="shouldShowWestAreaVPN">東エリア回線認証なら「false」、東エリアVPN認証なら「true」</param>
    private void _UpdateView(InternetProtocolType internetProtocolType, bool shouldShowWestAreaVPN)
    {
        // Sets the protocol, the title and every visibility flag from APP_MODE and the given
        // protocol. In OEM mode it also reads the OEM company file and, with a non-blank code,
        // registers it and takes the service name from the company settings.
        var setting = CoreConstFactory.Const;
        InternetProtocolType.Value = internetProtocolType;
        var title = string.Empty;
        if (setting.APP_MODE == GalmeRen.Core.Const.AppMode.OEM)
        {
            // OEM版の場合
            var companyModelRepository = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();
            var companyModel = new OEMCompanyModel();
            try
            {
                companyModel.Copy(companyModelRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                companyModelRepository.SaveDefault(new OEMCompanyModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                companyModelRepository.SaveDefault(new OEMCompanyModel());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }
            // A blank company code leaves the title to the default below and skips the company
            // settings.
            if (string.IsNullOrWhiteSpace(companyModel.OemCompanyCode))
            {
                LogSingleton.Instance.Debug("事業者コードの取得に失敗", isForcedOutputLog: _isForcedOutputLog);
            }
            else
            {
                OEMCompanySingleton.Instance.SetCompanyCode(companyModel);

                // OEM会社設定ファイル取得
                var companySettingRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                var model = new CompanySettingModel();

                try
                {
                    model.Copy(companySettingRepository.LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        companySettingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        companySettingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    throw;
                }
                // The title has two lines, the OEM service name and the fixed tool name, so it is
                // non-empty even when the name is blank; the default title is therefore used only
                // outside OEM mode or without a company code.
                title = $"{model.OemServiceName}\n大容量バックアップ専用ツール";
            }
        }
        if (string.IsNullOrEmpty(title))
        {
            title = setting.APPLICATION_TITLE;
        }

        // Trace of the flags below: PRO mode with IPv4 shows the AiO and West-area buttons and
        // hides the non-AiO button, the East-area line-auth button and the IPv6 link; PRO with
        // AiO_Internet shows only the non-AiO button of these; VPN mode shows the IPv6 link for
        // any protocol.
        Title.Value = title;
        // 管理者版、IPv6、拠点光回線認証またはVPNの場合IPv6プリファレンス設定リンクを表示する
        ShouldShowIPv6Setting.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.VPN
            || internetProtocolType == GalmeRen.API.Const.InternetProtocolType.IPv6
            || internetProtocolType == GalmeRen.API.Const.InternetProtocolType.WestLine;
        // 以下の場合ギガらくアプリAiO認証ボタンを表示する
        // 通常版且つ、IPv4またはIPv6の場合
        IsVisibleAiOButton.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.PRO
            && (internetProtocolType == GalmeRen.API.Const.InternetProtocolType.IPv4
                || internetProtocolType == GalmeRen.API.Const.InternetProtocolType.IPv6);
        // 以下の場合ギガらくアプリAiO認証ボタン以外を表示する
        // 通常版且つ、AiOの接続方式の場合
        IsVisibleOtherThanAiOButton.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.PRO
            && (internetProtocolType == GalmeRen.API.Const.InternetProtocolType.AiO_Network
                || internetProtocolType == GalmeRen.API.Const.InternetProtocolType.AiO_Internet);
        // 以下の場合東エリア回線認証ボタンを表示する
        // 通常版且つ、拠点光回線認証またはVPNの場合
        IsVisibleEastAreaLineAuthButton.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.PRO
            && internetProtocolType == GalmeRen.API.Const.InternetProtocolType.WestLine;
        // 以下の場合拠点光回線認証ボタンを表示する
        // 通常版且つ、IPv4またはIPv6の場合
        IsVisibleWestAreaButton.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.PRO
            && (internetProtocolType == GalmeRen.API.Const.InternetProtocolType.IPv4
                || internetProtocolType == GalmeRen.API.Const.InternetProtocolType.IPv6);
        // 管理者版の場合、VPNボタンの表示を切り替える
        IsVisibleWestAreaVPNButton.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.VPN && shouldShowWestAreaVPN;
        // In VPN mode exactly one of the two VPN buttons is visible, chosen by
        // shouldShowWestAreaVPN; outside VPN mode both are hidden.
        IsVisibleEastAreaVPNButton.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.VPN && !shouldShowWestAreaVPN;
        // True in VPN mode for any protocol, otherwise only for WestLine.
        IsWestLineAuthOrVPN.Value = setting.APP_MODE == GalmeRen.Core.Const.AppMode.VPN
            || internetProtocolType == GalmeRen.API.Const.InternetProtocolType.WestLine;
    }

    /// <summary>
    /// 設定ファイルの更新
    /// </summary>
    /// <param name="internetProtocolType">設定するI/Fモード</param>
    private void _UpdateConnectionSetting(InternetProtocolType internetProtocolType)
    {
        // Reads the connect settings into a fresh model, first writing an empty one when the file
        // is missing or unreadable, changes only InternetProtocol and saves, so the account
        // entries are kept. Any failure is logged and rethrown to the switch handler.
        var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
        var connectSetting = new CipheredConnectSettingModel();
        try
        {
            try
            {
                connectSetting.Copy(connectSettingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch
            {
                throw;
            }
            connectSetting.InternetProtocol = internetProtocolType;
            connectSettingRepository.SaveDefault(connectSetting);
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
            throw;
        }
    }

    #endregion

    #region IDisposable Support

    /// <summary>
    /// Disposeを実行する
    /// </summary>
    public void Dispose()
    {
        // Disposes the reactive properties and commands in turn.
        Title.Dispose();
        LoginId.Dispose();
        Password.Dispose();
        AppMode.Dispose();
        InternetProtocolType.Dispose();
        IsVisibleCaptchaArea.Dispose();
        CaptchaAuthId.Dispose();
        CaptchaUrl.Dispose();
        ShouldShowIPv6Setting.Dispose();
        IsWestLineAuthOrVPN.Dispose();
        IsVisibleAiOButton.Dispose();
        IsVisibleOtherThanAiOButton.Dispose();
        IsVisibleWestAreaButton.Dispose();
        IsVisibleEastAreaLineAuthButton.Dispose();
        IsVisibleWestAreaVPNButton.Dispose();
        IsVisibleEastAreaVPNButton.Dispose();
        IsEnableControl.Dispose();
        OnLoadedCommand.Dispose();
        OnClickRefreshButtonCommand.Dispose();
        OnClickLoginButtonCommand.Dispose();
        OnClickProxySettingLinkCommand.Dispose();
        OnClickReminderLinkCommand.Dispose();
        OnClickIPv6SettingButtonCommand.Dispose();
        OnClickChangeTerminalAuthorizationButtonCommand.Dispose();
        OnClickChangeLineAuthorizationButtonCommand.Dispose();
        OnClickChangeInternetButtonCommand.Dispose();
        OnClickChangeNetworkButtonCommand.Dispose();
        OnClickAiOButtonCommand.Dispose();
        OnClickOtherThanAiOButtonCommand.Dispose();
        OnClickWestAreaButtonCommand.Dispose();
        OnClickEastAreaLineAuthButtonCommand.Dispose();
        OnClickWestAreaVPNButtonCommand.Dispose();
        OnClickEastAreaVPNButtonCommand.Dispose();
    }

    #endregion

    #region プリズムのイベント

    /// <summary>
    /// ナビゲーション履歴に残さない。
    /// </summary>
    /// <returns></returns>
    public bool PersistInHistory() => false;

    /// <summary>
    /// この画面に遷移したときの処理
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // Each arrival resets the form: LoginId comes from the parameter when one is given, and
        // the password, captcha state and injected account id are cleared, so a return after a
        // failed sign-in shows an empty form with the ID kept.
        LoginId.Value = string.Empty;
        if (navigationContext.Parameters["LoginId"] is string loginId && !string.IsNullOrEmpty(loginId))
        {
            LoginId.Value = loginId;
        }

        Password.Value = string.Empty;
        CaptchaAuthId.Value = string.Empty;
        InjectionModel.AccountId = string.Empty;
        IsEnableControl.Value = true;
        IsVisibleCaptchaArea.Value = false;
        // ImageId lives only in _model, so it is cleared there; the next login sends an empty
        // image id unless a captcha is fetched again.
        _model.ImageId = string.Empty;
        CaptchaUrl.Value = string.Empty;

        // パスワード登録ページからの遷移の場合は内容を反映
        var password = navigationContext.Parameters["Password"] as string ?? string.Empty;
        // Only a LoginExecute value of true starts sign-in at once, with the Password parameter; a
        // missing key or any other value only shows the form.
        var loginExecute = navigationContext.Parameters["LoginExecute"] as bool? ?? false;
        if(loginExecute)
        {
            Password.Value = password;
            // The login action is started without waiting, as it is from the Loaded command.
            _OnClickLoginButtonAction();
        }
    }

    /// <summary>
    /// NavigationContext を元に、ナビゲーションを進めるかどうか判断する。
    /// </summary>
    /// <param name="navigationContext"></param>
    /// <returns></returns>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // Returning true lets Prism reuse this instance for each LoginView navigation, so
        // OnNavigatedTo runs on the same view model rather than on a new one.
        return true;
    }

    /// <summary>
    /// この画面から遷移するときの処理
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }

    #endregion
}
