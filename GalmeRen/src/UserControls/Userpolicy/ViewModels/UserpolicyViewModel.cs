/*
 * Runs the terms-of-use screen inside a Prism region. OnNavigatedTo reads the navigation
 * parameters into button visibility flags, the prior-agreement flag and the company model, and
 * builds the policy URL from the company code and the protocol's base URL. When the ciphered
 * connection-settings file is missing or cannot be deserialized, it is rewritten with a single
 * entry for the current account. The next button runs the same settings check, saves the company
 * code, and then navigates to terminal key registration, the important-matter screen, the main
 * menu, old-tool inheritance or backup destination setup, depending on state. OnNavigatedTo must
 * run before a click, because the click handler reads the fields it sets.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.ImportantMatterDescription;
using GalmeRen.API.Utils;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using MessagePack;
using Microsoft.Web.WebView2.Wpf;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Unity;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Unity;

namespace GalmeRen.UserControls.Userpolicy.ViewModels
{
    // MEMO: 利用規約画面
    public class UserpolicyViewModel
    : BindableBase
    , IDisposable
    , INavigationAware
    {
        /// <summary>
        /// Injected by Unity through the property; every screen change here is a RequestNavigate
        /// into "ContentRegion".
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Supplies AccountId, AuthType and InternetProtocol; when it is null, OnNavigatedTo skips
        /// the settings and URL work.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// Used only by the back button.
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        /// <summary>
        /// Taken from the "OEMCompanyModel" parameter and may be null, in which case the URL lookup
        /// uses an empty company code.
        /// </summary>
        private OEMCompanyModel _companyModel;
        /// <summary>
        /// Taken from the "IsAgreedImportantSubject" parameter and defaults to false; when false,
        /// the next button routes to the important-matter screen.
        /// </summary>
        private bool _isAgreedImportantSubject;
        /// <summary>
        /// Starts true and is overwritten in OnNavigatedTo with the checkbox visibility flag.
        /// </summary>
        private bool _isForcedOutputLog = true;

        /// <summary>
        /// OnNavigatedTo derives the next and back button visibility from this value.
        /// </summary>
        public ReactiveProperty<bool> IsVisibleCheckBox { get; set; } = new();
        public ReactiveProperty<bool> IsVisibleToNextButton { get; set; } = new();
        public ReactiveProperty<bool> IsEnableToNextButton { get; set; } = new();
        public ReactiveProperty<bool> IsVisibleBackButton { get; set; } = new();
        /// <summary>
        /// Holds the absolute policy URL string built in OnNavigatedTo.
        /// </summary>
        public ReactiveProperty<string> UserpolicyUrl { get; set; } = new();
        public ReactiveCommand OnClickToNextButtonCommand { get; } = new();
        public ReactiveCommand OnClickBackButtonCommand { get; } = new();

        /// <summary>
        /// Wires each command to its handler; the commands are disposed in Dispose.
        /// </summary>
        public UserpolicyViewModel()
        {
            OnClickToNextButtonCommand
                .Subscribe(_ => _OnClickToNextButtonCommand());
            OnClickBackButtonCommand
                .Subscribe(_ => _OnClickBackButtonCommand());
        }

        /// <summary>
        /// The checks run in a fixed order, and each branch navigates and then returns, so a click
        /// that does not throw issues exactly one navigation request.
        /// </summary>
        private async void _OnClickToNextButtonCommand()
        {
            // MEMO: 接続設定に LoggedInAccountId がすでに書き込まれているか確認しておく（サインインに進んだ時点で最低限の情報は書き込んでおかなければいけない）
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            // These defaults give the catch handlers objects to work with; when LoadDefault
            // throws, connectSetting is still empty, so the saved file holds only this account's
            // entry.
            var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
            var connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    // Connection settings use an empty key, whereas backup settings below are
                    // keyed by account id.
                    connectSetting = connectSettingRepository.LoadDefault(string.Empty);
                    // The entry found here decides, through HasTerminalAuthId, whether terminal
                    // key registration is needed.
                    accountConnectSettingModel = connectSetting.FindByAccountId(InjectionModel.AccountId);
                }
                catch (FileNotExistException e)
                {
                    // If the file is missing, an entry with the ciphered account id is created and
                    // saved, so the file exists before sign-in continues.
                    LogSingleton.Instance.Error(e);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting, string.Empty);
                }
                catch (MessagePackSerializationException e)
                {
                    // If the file is unreadable, it is overwritten with a file containing only
                    // this account's new entry.
                    LogSingleton.Instance.Error(e);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting, string.Empty);
                }
            }
            catch (Exception e)
            {
                // Any other failure, including one thrown by SaveDefault inside the handlers, is
                // logged and rethrown, so no navigation happens.
                LogSingleton.Instance.Error(e);
                throw;
            }


            // MEMO: OEM会社コードを書き込む
            OEMCompanySingleton.Instance.SaveCompanyCode(_companyModel);

            // Only terminal-auth sign-ins can be sent to terminal key registration; in Storage
            // mode that step is skipped even without a key.
            if (InjectionModel.AuthType == AuthenticationType.TerminalAuth)
            {
                // MEMO: 契約者アカウントでログインした場合

                // MEMO: ターミナル認証キーを持っていなければ、登録画面へ遷移する（モバイルの場合は、もっていない場合でも遷移しない）
                if (accountConnectSettingModel.HasTerminalAuthId() == false && CoreConstFactory.Const.APP_MODE != AppMode.Storage)
                {
                    // Forwards the agreement flag so it is carried to the registration screen.
                    var param = new Prism.Regions.NavigationParameters();
                    param.Add("IsAgreedImportantSubject", _isAgreedImportantSubject);
                    // Returning here skips the agreement and backup checks.
                    RegionManager.RequestNavigate("ContentRegion", "TerminalAuthKeyRegisterView", param);
                    return;
                }
            }


            // MEMO: 重要事項説明にすでに承諾済みの場合は、進む
            if (_isAgreedImportantSubject == false)
            {
                // MEMO: チェックボックスを表示させる
                var param = new Prism.Regions.NavigationParameters();
                // Opens the important-matter screen with its agreement checkbox shown.
                param.Add("IsVisibleCheckBox", true);
                RegionManager.RequestNavigate("ContentRegion", "ImportantMatterDescriptionView", param);
                return;
            }


            // MEMO: 既にバックアップ済みかどうか
            var backupSettingModel = new BackupSettingModel();
            // If loading fails, backupSettingModel stays the newly constructed model, and its
            // IsInitialized value decides the route.
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            try
            {
                try
                {
                    // Loading uses the deciphered account id from the connection entry, but the
                    // fallback saves below use InjectionModel.AccountId.
                    backupSettingModel = backupSettingRepository.LoadDefault(accountConnectSettingModel.UncipheredLoggedInAccountId);
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    // Writes empty backup settings so the file exists on the next visit.
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
            }
            catch (Exception e)
            {
                // Unexpected errors are logged and rethrown before any navigation happens.
                LogSingleton.Instance.Error(e);
                throw;
            }

            // When backup setup is already done, the user goes straight to the main menu.
            if (backupSettingModel.IsInitialized)
            {
                // MEMO: バックアップ先初期設定済みの場合
                RegionManager.RequestNavigate("ContentRegion", "MainMenuView");
            }
            else
            {
                // MEMO: 旧ツールの設定が存在する場合は、引き継ぎ設定画面へ
                var oldToolSettingBasePath = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);
                // The path joins the base directory, the company code just saved, and the account
                // id; for example, base B, code C and account A give B\C\A.
                if (Directory.Exists(oldToolSettingBasePath))
                {
                    RegionManager.RequestNavigate("ContentRegion", "OldToolInheritPreferenceView");
                }
                else
                {
                    // Marks the backup destination screen as first-time setup.
                    var param = new Prism.Regions.NavigationParameters();
                    param.Add("IsInitialSetting", true);
                    RegionManager.RequestNavigate("ContentRegion", "BackupDestinationPreferenceView", param);
                }
            }
        }

        /// <summary>
        /// Goes back through the modal delegate with false rather than through RegionManager.
        /// </summary>
        private void _OnClickBackButtonCommand()
        {
            // MEMO: 重要事項説明の承諾画面に戻る
            ModalDelegateModel.ModalDelegate(false);
        }

        /// <summary>
        /// Releases all five reactive properties and both commands.
        /// </summary>
        public void Dispose()
        {
            IsVisibleCheckBox.Dispose();
            IsVisibleToNextButton.Dispose();
            IsVisibleBackButton.Dispose();
            IsEnableToNextButton.Dispose();
            UserpolicyUrl.Dispose();
            OnClickToNextButtonCommand.Dispose();
            OnClickBackButtonCommand.Dispose();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A missing or non-bool parameter gives false. Checkbox visibility also sets
            // next-button visibility and the opposite back-button visibility; for example, true
            // shows next and hides back.
            IsVisibleCheckBox.Value = navigationContext.Parameters["IsVisibleCheckBox"] as bool? ?? false;
            IsVisibleToNextButton.Value = IsVisibleCheckBox.Value;
            IsVisibleBackButton.Value = !IsVisibleCheckBox.Value;
            // Defaults to false when the parameter is absent.
            _isAgreedImportantSubject = navigationContext.Parameters["IsAgreedImportantSubject"] as bool? ?? false;
            _companyModel = navigationContext.Parameters["OEMCompanyModel"] as OEMCompanyModel;
            _isForcedOutputLog = IsVisibleCheckBox.Value;

            var companyCode = _companyModel == null ? string.Empty : _companyModel.OemCompanyCode;
            if (InjectionModel != null)
            {
                // This is the same load-or-create step as in the next handler, so simply opening
                // the screen can create the settings file.
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                var connectSetting = new CipheredConnectSettingModel();
                try
                {
                    try
                    {
                        connectSetting = connectSettingRepository.LoadDefault(string.Empty);
                        accountConnectSettingModel = connectSetting.FindByAccountId(InjectionModel.AccountId);
                    }
                    catch (FileNotExistException e)
                    {
                        LogSingleton.Instance.Error(e);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                        accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                        connectSetting.Models.Add(accountConnectSettingModel);
                        connectSettingRepository.SaveDefault(connectSetting, string.Empty);
                    }
                    catch (MessagePackSerializationException e)
                    {
                        LogSingleton.Instance.Error(e);
                        accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                        accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                        connectSetting.Models.Add(accountConnectSettingModel);
                        connectSettingRepository.SaveDefault(connectSetting, string.Empty);
                    }
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    throw;
                }

                // The path comes from the repository for the company code and is set on a builder
                // seeded with the base URL, which keeps the scheme and host from the base URL.
                var urlPathRepository = ImportantMatterDescriptionRepositoryFactory.Repository;
                var urlPath = urlPathRepository.GetUserpolicyUrlPath(companyCode);
                var urlBulider = new UriBuilder(UrlUtil.GetBaseUrl(InjectionModel.InternetProtocol));
                urlBulider.Path = urlPath;
                UserpolicyUrl.Value = urlBulider.Uri.ToString();
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view, so
        /// OnNavigatedTo re-reads the parameters each time.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// There is nothing to save or release when leaving the view.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
