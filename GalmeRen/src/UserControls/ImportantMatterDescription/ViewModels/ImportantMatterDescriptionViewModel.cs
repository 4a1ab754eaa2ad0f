/*
 * Drives the important-matter explanation screen. On navigation it reads a flag from the
 * navigation parameters that decides which buttons show and whether logs are forced, makes sure
 * the ciphered connection setting file exists, and builds the URL the screen displays. Pressing
 * Next ensures that file again, posts the injected model through the retried API call, then picks
 * the next view in "ContentRegion" from the mail address, the stored backup setting and whether an
 * old-tool directory exists. Pressing Back hands false to the injected modal delegate. The
 * injected properties must be set before either navigation event or command runs.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.ImportantMatterDescription;
using GalmeRen.API.Repositories.ImportantMatterDescription;
using GalmeRen.API.Utils;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.Utils;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using System;
using System.IO;
using Unity;

namespace GalmeRen.UserControls.ImportantMatterDescription.ViewModels {
    /// <summary>
    /// 引継ぎ 重要事項説明画面のViewModel
    /// </summary>
    public class ImportantMatterDescriptionViewModel : BindableBase, IDisposable, INavigationAware {
        #region プロパティ
        /// <summary>
        /// リージョンマネージャー
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager {
            // Filled by Unity property injection because of [Dependency], which happens after
            // construction, so the constructor must not touch it.
            get; set;
        }

        /// <summary>
        /// DI設定モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel {
            get; set;
        }

        /// <summary>
        /// 終了モーダルの処理を委譲するデリゲート
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel {
            get; set;
        }

        /// <summary>
        /// チェックボックスの表示制御 
        /// </summary>
        public ReactiveProperty<bool> IsVisibleCheckBox {
            // Set only in OnNavigatedTo from the "IsVisibleCheckBox" navigation parameter, and it
            // also drives both button flags and the forced-log flag.
            get; set;
        } = new ReactiveProperty<bool>();
        /// <summary>
        /// 次へボタンの表示制御
        /// </summary>
        public ReactiveProperty<bool> IsVisibleToNextButton {
            get; set;
        } = new ReactiveProperty<bool>();

        /// <summary>
        /// 戻るボタンの表示制御
        /// </summary>
        public ReactiveProperty<bool> IsVisibleBackButton {
            get; set;
        } = new ReactiveProperty<bool>();

        /// <summary>
        /// ページから取得する重要項目説明のURL
        /// </summary>
        public ReactiveProperty<string> ImportantMatterDescriptionUrl {
            // Built in OnNavigatedTo from the base URL for the injected protocol plus the
            // company's attention path.
            get; set;
        } = new ReactiveProperty<string>();


        /// <summary>
        /// 次へボタンが押された場合のCommand
        /// </summary>
        public ReactiveCommand OnClickToNextButtonCommand {
            get;
        } = new ReactiveCommand();

        /// <summary>
        /// 戻るボタンが押された場合のCommand
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand {
            get;
        } = new ReactiveCommand();
        #endregion
        #region プライベートフィールド
        /// <summary>
        /// 強制ログ出力するかどうかのフラグ
        /// </summary>
        private bool _isForcedOutputLog = true;
        #endregion
        /// <summary>
        /// Subscribes the handlers once per instance; the subscriptions end when Dispose disposes
        /// the commands.
        /// </summary>
        public ImportantMatterDescriptionViewModel() {
            OnClickToNextButtonCommand.Subscribe(_ => _OnClickToNextButtonCommand());
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonCommand());
        }
        #region プライベートメソッド
        /// <summary>
        /// 次へボタンが押された場合のCommand
        /// </summary>
        private async void _OnClickToNextButtonCommand() {
            // 設定ファイルが無い場合は作成
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
            var connectSetting = new CipheredConnectSettingModel();
            try {
                try {
                    // Copies the loaded contents into the local model rather than replacing it, so
                    // the instance created above is the one used for the API call.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());

                } catch (FileNotExistException e) {
                    // A missing file is treated as first use: a new file holding one account entry
                    // for the current account is written.
                    LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                    // 設定ファイル初めて作成する場合
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    // Stores the injected account id on the new entry before it is added and
                    // saved, so later loads find this account.
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                } catch (MessagePackSerializationException e) {
                    // An undeserializable file gets the same first-use handling as a missing one,
                    // so the stored file is overwritten with a fresh single-account setting.
                    LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                    // 設定ファイル初めて作成する場合
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);

                }
            } catch (Exception e) {
                // Catches anything else, including a failure while saving in the handlers above;
                // it is logged and then rethrown, so the rest of the handler does not run.
                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }

            // この中にAPIをあれば、何回か失敗してから例外処理になるが、裏でそんなことを調べてくれる
            await CommonUtil.ExecuteApiWithRetryAsync(async () => {
                // API通信
                // 通信先を作る
                var importantMatterDescriptionRepository = ImportantMatterDescriptionRepositoryFactory.Repository;
                // APIを呼ぶところ
                var importantMatterDescriptionModel = await importantMatterDescriptionRepository.GetClient(connectSetting.InternetProtocol).PostAsync(InjectionModel);

            });


            // メールアドレス登録画面
            if (string.IsNullOrWhiteSpace(InjectionModel.MailAddress)) {
                // Reached only after the retried post completes without throwing; a null, empty or
                // whitespace mail address sends the user to registration and skips the backup
                // checks.
                RegionManager.RequestNavigate("ContentRegion", "MailAddressRegistrationView");
                return;
            }

            //--------------------------
            // バックアップ設定情報を取得
            //--------------------------
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSettingModel = new BackupSettingModel();
            try {
                // Loads the per-account backup setting keyed by AccountId and copies it into the
                // local model.
                backupSettingModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));

            } catch (FileNotExistException e) {
                // On a missing or unreadable file, a default setting is saved, but the local model
                // stays freshly constructed, so the branch below uses BackupSettingModel's default
                // IsInitialized.
                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                // 設定ファイル初めて作成する場合
                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            } catch (MessagePackSerializationException e) {
                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                // 設定ファイル初めて作成する場合
                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            } catch (Exception e) {
                // Other failures are logged and rethrown, stopping navigation.
                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }

            // An initialized backup setting goes straight to the main menu; otherwise the screen
            // chosen depends on leftover data from the existing tool.
            if (backupSettingModel.IsInitialized) {
                // 初期化が完了していたらメニュー画面に
                RegionManager.RequestNavigate("ContentRegion", "MainMenuView");

            } else {
                // 初期化が完了してない
                var oldToolSettingBasePath = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);
                // Checks the directory base path / company code / account id, for example
                // <base>/X/A for company X and account A; its presence means settings from the
                // existing tool can be carried over.
                if (Directory.Exists(oldToolSettingBasePath)) {
                    // 旧ツール設定が存在していたら引継ぎ設定画面に
                    RegionManager.RequestNavigate("ContentRegion", "OldToolInheritPreferenceView");
                } else {
                    var param = new NavigationParameters();
                    // Marks the destination screen as being opened for initial setup rather than
                    // from the menu.
                    param.Add("IsInitialSetting", true);
                    RegionManager.RequestNavigate("ContentRegion", "BackupDestinationPreferenceView", param);
                }
            }
        }

        /// <summary>
        /// 戻るボタンが押された場合のCommand
        /// </summary>
        private void _OnClickBackButtonCommand() {
            // 閉じるボタンの処理
            ModalDelegateModel.ModalDelegate(false);
        }
        #endregion
        /// <summary>
        /// Disposes the current instances of all four reactive properties and both commands, which
        /// also ends the constructor's subscriptions.
        /// </summary>
        public void Dispose() {
            IsVisibleCheckBox.Dispose();
            IsVisibleToNextButton.Dispose();
            IsVisibleBackButton.Dispose();
            ImportantMatterDescriptionUrl.Dispose();
            OnClickToNextButtonCommand.Dispose();
            OnClickBackButtonCommand.Dispose();
        }
        #region Prism ライフサイクルイベント
        /// <summary>
        /// 画面遷移時のイベント
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext) {
            // A missing or non-bool parameter gives null, which falls back to false; for example,
            // no parameter hides Next, shows Back and turns off forced logging.
            IsVisibleCheckBox.Value = (navigationContext.Parameters["IsVisibleCheckBox"] as bool?) ?? false;
            IsVisibleToNextButton.Value = IsVisibleCheckBox.Value;
            IsVisibleBackButton.Value = !IsVisibleCheckBox.Value;
            // Forced logging follows the checkbox flag from here on; before the first navigation
            // the field keeps its initial true.
            _isForcedOutputLog = IsVisibleCheckBox.Value;

            // 設定ファイル取得
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
            var connectSetting = new CipheredConnectSettingModel();
            try {
                try {
                    // Unlike the Next handler, this replaces the local model with the loaded
                    // instance.
                    connectSetting = connectSettingRepository.LoadDefault();

                } catch (FileNotExistException e) {
                    // Same first-use handling as in the Next handler: write a new single-account
                    // file for the current account.
                    LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                    // 設定ファイル初めて作成する場合
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                } catch (MessagePackSerializationException e) {
                    // An undeserializable file is overwritten with a fresh single-account setting,
                    // as with a missing one.
                    LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                    // 設定ファイル初めて作成する場合
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);

                }
            } catch (Exception e) {
                // Logs and rethrows anything else, so the URL below is not built.
                LogSingleton.Instance.Debug(e, isForcedOutputLog: _isForcedOutputLog);
                throw;
            }



            // 起動時(自動・手動問わず)はWebViewに表示するURLを取得にいく
            // injectionModelはnullにならないはずだが、nullが入ってきた場合の対処も今後のために追加しておく
            if (InjectionModel != null) {
                var importantMatterDescriptionRepository = ImportantMatterDescriptionRepositoryFactory.Repository;
                // Asks the repository for the attention page path that belongs to the current
                // company code.
                var attentionUrlPath = importantMatterDescriptionRepository.GetAttentionUrlPath(OEMCompanySingleton.Instance.LoadCompanyCode());
                var uriBuilder = new UriBuilder(UrlUtil.GetBaseUrl(InjectionModel.InternetProtocol));
                // Replaces only the path of the base URL; the scheme and host taken from the
                // protocol-specific base URL are kept.
                uriBuilder.Path = attentionUrlPath;
                ImportantMatterDescriptionUrl.Value = uriBuilder.Uri.ToString();
            }

        }

        /// <summary>
        /// この画面に遷移しても良いかどうかを判断します。
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns>遷移しても構わない場合はtrue、そうでない場合はfalse。</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
            => true;

        /// <summary>
        /// この画面から遷移する直前のときに呼ばれます。
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext) {
        }
        #endregion

    }
}
