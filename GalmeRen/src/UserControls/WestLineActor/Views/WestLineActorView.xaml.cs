/*
 * Runs an automated line-authentication sign-in inside an embedded WebView2 and then returns to
 * the login screen. Setting a URL into the defaultUri text box starts navigation. On each page
 * load, NavigationCompleted fills the stored login ID and password into the login page once,
 * reveals the browser when the confirmation page appears, and on the success or failure page
 * navigates ContentRegion back to LoginView. The flags _isSubmitted and _isFinished make
 * submitting and finishing happen once per URL set, and a new URL resets both. NavigationStarting
 * hides the browser behind a progress ring for every load, and an unmatched page is re-checked on
 * a delay, up to a fixed count.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeRen.API.Models;
using GalmeRen.Const;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.WestLineActor.Controllers;
using Microsoft.Web.WebView2.Core;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace GalmeRen.UserControls.WestLineActor.Views
{
    /// <summary>
    /// WestLineActorView.xaml の相互作用ロジック
    /// </summary>
    public partial class WestLineActorView : UserControl
    {
        /// <summary>
        /// バックアップ完了のフラグ
        /// </summary>
        private bool _isFinished;
        /// <summary>
        /// ログイン完了のフラグ
        /// </summary>
        private bool _isSubmitted;
        /// <summary>
        /// ログイン前の画面表示カウント
        /// </summary>
        private int completedCount = 0;
        /// <summary>
        /// ユーザ操作による意思とは関係なく画面読み込みが完了したときに呼ばれるコールバックＩＦのインスタンス
        /// </summary>
        private WestLineActorControlSingleton _westLineActorController;

        /// <summary>
        /// 画面遷移用Manager
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Dependency Injectionのインスタンス
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// ダイアログ表示用Service
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WestLineActorView()
        {
            InitializeComponent();

            // The method is async void, so the constructor continues before the WebView2 core
            // exists and does not see its exceptions.
            _WebView2Initialize();

            westLineActorWebView.NavigationStarting += _WestLineActorWebViewNavigationStarting;
            westLineActorWebView.NavigationCompleted += _WestLineActorWebViewNavigationCompleted;
            // A change to defaultUri's text is what starts each run, because this handler sets the
            // browser Source.
            defaultUri.TextChanged += _DefaultUriTextChanged;

            // The singleton supplies the confirmation, success and failure URLs that the
            // completion handler compares against.
            _westLineActorController = WestLineActorControlSingleton.Instance;
        }

        /// <summary>
        /// WebView2の初期化と表示
        /// </summary>
        private async void _WebView2Initialize()
        {
            _isSubmitted = false;
            _isFinished = false;

            // WebView2 のユーザーデータを保存するサブフォルダーのパス
            string basepath = System.IO.Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "WebView2Cache");

            // ユーザーデータフォルダを指定してWebView2の環境を作成する
            CoreWebView2Environment webView2Environment = await CoreWebView2Environment.CreateAsync(null, basepath, null);

            // インスタンス化したWebViewを使用する
            await westLineActorWebView.EnsureCoreWebView2Async(webView2Environment);
        }

        /// <summary>
        /// WebView2とDefaultUri.Textのバインド
        /// </summary>
        private void _DefaultUriTextChanged(object sender, EventArgs e)
        {

            // A text of exactly "urltext" is ignored the same way as an empty one, so no
            // navigation starts.
            if (defaultUri.Text == "urltext")
            {
                return;
            }

            // 空白なら処理しない
            if (string.IsNullOrEmpty(defaultUri.Text))
            {
                return;
            }
            // 取得したURLを設定
            var url = new UriBuilder(new Uri(defaultUri.Text));
            // The text must be an absolute URI, because new Uri(string) accepts no relative form.
            westLineActorWebView.Source = url.Uri;
            // Clearing both flags lets the new page be filled and finished again.
            _isSubmitted = false;
            _isFinished = false;
        }

        /// <summary>
        /// WebView2画面読み込み完了時処理
        /// </summary>
        private async void _WestLineActorWebViewNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // ** WebView2から送られてきたsender(senderWebView)をWebView2型に変換(ダウンキャスト)
            var senderWebView = sender as Microsoft.Web.WebView2.Wpf.WebView2;
            // **senderWebView(型 WebView2)がnullの場合の処理 → 終了
            if (senderWebView == null)
            {
                //**LogSingleton.からログを書き出し
                LogSingleton.Instance.Info("西回線認証代行_画面読込完了時処理：senderがNull");
                // This exit skips both stages, so nothing navigates back to LoginView.
                return;
            }

            // Stage one handles the login and confirmation pages and returns on a match. Anything
            // else falls through to stage two, the result check.
            try
            {
                // ログイン画面
                string webViewUrl = westLineActorWebView.Source.ToString();
                LogSingleton.Instance.Debug("WebView2表示URL：" + webViewUrl);
                LogSingleton.Instance.Debug("ログイン画面URL：" + loginUrl.Content.ToString());

                string loginUri = UiConstFactory.Const.WEST_LINE_ACTOR_LOGIN_URL;
                // The constant is used as a regex pattern that may match anywhere in the URL. The
                // _isSubmitted check means the credentials are entered only on the first
                // login-page load.
                if (System.Text.RegularExpressions.Regex.Match(webViewUrl, loginUri).Success && _isSubmitted == false)
                {
                    // Both values come from label Content. Null content throws here, which is
                    // logged by the outer catch before stage two runs.
                    string vLoginId = loginId.Content.ToString();
                    string vPassword = password.Content.ToString();
                    try
                    {
                        // **await Task.Delay(時間) → 指定時間÷1,000秒待機
                        await Task.Delay(2000);

                        StringBuilder js = new StringBuilder();
                        js.AppendLine("var evt = new Event('input');");                                                          //**新しいInputeventを生成
                        js.AppendLine("var inputLoginId = document.getElementsByName('loginId')[0];");                           //**ログイン IDのElement取得
                        js.AppendLine("var inputPassword = document.getElementsByName('loginPass')[0];");                        //**ログインパスワードのElement取得
                        js.AppendLine("var loginButton = document.getElementsByTagName('button')[0];");
                        js.AppendLine($"inputLoginId.value = {JsonSerializer.Serialize(vLoginId)};");                            //**ログインIDの値を設定する
                        // Setting .value does not fire any DOM event by itself. Dispatching input
                        // lets the page's listeners see the new value before the click.
                        js.AppendLine("inputLoginId.dispatchEvent(evt);");                                                       //**ログインIDの値を設定したため、Inputeventを発生させる
                        js.AppendLine($"inputPassword.value = {JsonSerializer.Serialize(vPassword)};");                          //**パスワードの値を設定する
                        js.AppendLine("inputPassword.dispatchEvent(evt);");                                                      //**パスワードの値を設定したため、Inputeventを発生させる
                        js.AppendLine("document.getElementsByTagName('button')[0].click();");                                    //**クリック処理

                        // This waits only for the script to run. The navigation started by the
                        // click raises NavigationCompleted again, with a new handler call.
                        await senderWebView.ExecuteScriptAsync(js.ToString());                                                   //**スクリプトをsenderWebViewで非同期的に実行
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                    }

                    // The flag is set even if the script failed, so a later load of the login page
                    // falls through to the other checks.
                    _isSubmitted = true;
                    return;
                }

                // The confirmation URL is fetched from the controller on each load that passes the
                // login step.
                string notifyIntentionConfirmingUrl = await _westLineActorController.GetNotifyIntentionConfirmingUrl(InjectionModel);
                LogSingleton.Instance.Debug("通知意思確認画面URL：" + notifyIntentionConfirmingUrl);
                //  **正規表現でWebView2とURLが一致した場合処理
                if (System.Text.RegularExpressions.Regex.Match(webViewUrl, notifyIntentionConfirmingUrl).Success && _isSubmitted)
                {
                    // After submission, the confirmation page is the one place the browser is
                    // shown again, because every navigation start hides it.
                    ProcessRingGrid.Visibility = Visibility.Hidden;
                    westLineActorWebView.Visibility = Visibility.Visible;
                    return;
                }

                // This second check matches the text literally. A pattern such as a?b does not
                // regex-match the URL text "a?b", but IndexOf still finds it.
                if (!string.IsNullOrWhiteSpace(webViewUrl) && webViewUrl.IndexOf(notifyIntentionConfirmingUrl) != -1 && _isSubmitted)
                {
                    ProcessRingGrid.Visibility = Visibility.Hidden;
                    westLineActorWebView.Visibility = Visibility.Visible;
                    return;
                }

                LogSingleton.Instance.Debug("WebView2に表示されているページがいずれのURLとも一致しない");

            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error("西回線認証代行_画面読込完了時処理：" + ex.Message);
                LogSingleton.Instance.Error(ex);
            }

            // 画面遷移(ログイン画面)用 NavigationParameter
            var paramReturnLogin = new NavigationParameters();
            // LoginId is passed back on every path that uses these parameters. The password is
            // added only on success.
            paramReturnLogin.Add("LoginId", loginId.Content.ToString());
            try
            {
                //**EventArgsがnullの場合
                if (e == null)
                {
                    LogSingleton.Instance.Debug("西回線認証代行_画面遷移時処理：EventArgs,またはEventArgsのURLがNull");
                    // This path navigates with no parameters at all.
                    RegionManager.RequestNavigate("ContentRegion", "LoginView");
                    return;
                }
                string webViewUrl = westLineActorWebView.Source.ToString();
                LogSingleton.Instance.Debug("WebView2表示URL：" + webViewUrl);

                string succeededUrl = await _westLineActorController.GetSuccessUrl(InjectionModel);
                //**LogSingleton.InstanceのLoggerからログを書き出し
                LogSingleton.Instance.Debug("ログイン成功パターンURL:" + succeededUrl);


                //**成功URLと一致した場合
                if (System.Text.RegularExpressions.Regex.Match(webViewUrl, succeededUrl).Success && _isFinished == false)
                {
                    // The flag is set before navigating so that later completions for the same run
                    // do nothing.
                    _isFinished = true;
                    // 画面遷移(ログイン画面)用 NavigationParameter
                    paramReturnLogin.Add("Password", password.Content.ToString());
                    // Only the success paths add the password and LoginExecute = true.
                    paramReturnLogin.Add("LoginExecute", true);
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                    return;
                }

                // This is the literal-substring fallback for the success URL, for the same reason
                // as the confirmation check.
                if (!string.IsNullOrWhiteSpace(webViewUrl) && webViewUrl.IndexOf(succeededUrl) != -1 && _isFinished == false)
                {
                    _isFinished = true;
                    // 画面遷移(ログイン画面)用 NavigationParameter
                    paramReturnLogin.Add("Password", password.Content.ToString());
                    paramReturnLogin.Add("LoginExecute", true);
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                    return;
                }

                //[ログインに失敗した場合]
                string failedUrl = await _westLineActorController.GetFailureUrl(InjectionModel);
                //**失敗URLと一致した場合
                if (System.Text.RegularExpressions.Regex.Match(webViewUrl, failedUrl).Success && _isFinished == false)
                {
                    _isFinished = true;

                    var mdc = new MessageDialogController(InjectionModel);
                    // On failure the message dialog is shown before navigating back with only
                    // LoginId.
                    mdc.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0280_090001__ログイン失敗__回線認証失敗_NTT西日本回線情報通知設定画面で認証に失敗);
                    // 画面遷移(ログイン画面)用 NavigationParameter
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                    return;
                }

                if (!string.IsNullOrWhiteSpace(webViewUrl) && webViewUrl.IndexOf(failedUrl) != -1 && _isFinished == false)
                {
                    _isFinished = true;

                    var mdc = new MessageDialogController(InjectionModel);
                    mdc.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROA0280_090001__ログイン失敗__回線認証失敗_NTT西日本回線情報通知設定画面で認証に失敗);
                    // 画面遷移(ログイン画面)用 NavigationParameter
                    RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
                    return;
                }

                LogSingleton.Instance.Debug("WebView2に表示されているページがいずれのURLとも一致しない");
                
                // Nothing in this class resets the counter, so the limit counts across all runs of
                // one view instance.
                completedCount++;
                // Counts 1 to 9 each wait 5 seconds and re-check, so at most 9 re-checks, about 45
                // seconds. The 10th unmatched load does nothing further.
                if (completedCount < 10)
                {
                    await Task.Delay(5000);

                    LogSingleton.Instance.Debug("WebView2に表示されているページがいずれのURLとも一致しないため_WestLineActorWebViewNavigationCompletedを再実行");
                    // The call is not awaited. It re-reads Source and repeats both stages, so a
                    // page that has moved on in the meantime is matched on the new URL.
                    _WestLineActorWebViewNavigationCompleted(sender, e);

                }

            }
            catch (Exception ex)
            {
                // Any exception in stage two ends the run by returning to LoginView with only
                // LoginId.
                LogSingleton.Instance.Error("西回線認証代行_画面遷移時処理：" + ex.Message);
                LogSingleton.Instance.Error(ex);
                // 画面遷移(ログイン画面)用 NavigationParameter
                RegionManager.RequestNavigate("ContentRegion", "LoginView", paramReturnLogin);
            }

        }

        /// <summary>
        /// WebView2画面遷移開始時の処理
        /// </summary>
        private async void _WestLineActorWebViewNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Every navigation, including the one caused by the scripted click, hides the browser
            // until the confirmation page is matched.
            ProcessRingGrid.Visibility = Visibility.Visible;
            westLineActorWebView.Visibility = Visibility.Hidden;
        }
    }
}
