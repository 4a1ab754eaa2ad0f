using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.API.Repositories.ExternalInformation;
using Google.Protobuf.WellKnownTypes;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using GalmeRen.Exceptions;

using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

using Unity;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using GalmeRen.Models;
using System.Diagnostics;
using GalmeRen.API.Models;
using GalmeRen.API.Models.ExternalInformation;
using GalmeRen.Core.Controllers.Update;
using GalmeRen.Utils.Delegates;

namespace GalmeRen.UserControls.About.ViewModels
{
    /// <summary>
    /// View model for the about tab. The Unity-injected properties are set after the constructor
    /// runs, so only the code reached from commands and OnLoadedCommand can use RegionManager,
    /// DialogService, ModalDelegateModel or InjectionModel.
    /// </summary>
    public class ToolInfoViewModel : BindableBase, IDisposable
    {
        #region DI項目
        /// <summary>
        /// 画面遷移管理
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// モーダルデリゲート
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        /// <summary>
        /// ダイアログサービス
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// インジェクションモデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        #endregion

        #region プロパティ

        /// <summary>
        /// タブタイトル
        /// </summary>
        public string TabTitle => "このツールについて";

        /// <summary>
        /// ツール案内ページURLハイパーリンク表示フラグ
        /// </summary>
        public ReactiveProperty<bool> ShouldShowToolGuideHyperLink { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 会社マーク
        /// </summary>
        public ReactiveProperty<string> Company { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// サービス名
        /// </summary>
        public ReactiveProperty<string> ServiceName { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ツール名
        /// </summary>
        public ReactiveProperty<string> ToolGuide { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// バージョン
        /// </summary>
        public ReactiveProperty<string> ToolVersion { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 会社名
        /// </summary>
        public ReactiveProperty<string> CopyRight { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 更新情報が存在するかどうかのフラグ
        /// </summary>
        public ReactiveProperty<bool> IsNotLatestVersion { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 操作可能フラグ
        /// </summary>
        public ReactiveProperty<bool> IsEnableControl { get; set; } = new ReactiveProperty<bool>();

        #endregion

        #region コマンド

        /// <summary>
        /// ツール案内ページURLハイパーリンククリック時処理
        /// </summary>
        public ReactiveCommand ToolGuideHyperLinkCommand { get; } = new ReactiveCommand();

        /// <summary>
        ///ご利用ガイドページURLハイパーリンククリック時処理
        /// </summary>
        public ReactiveCommand UserPolicyHyperLinkCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ご使用上の注意ハイパーリンククリック時処理
        /// </summary>
        public ReactiveCommand PrecautionHyperLinkCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// ライセンス情報ハイパーリンククリック時処理
        /// </summary>
        public ReactiveCommand LicenseInfoHyperLinkCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 更新ボタンをクリックしたときの処理
        /// </summary>
        public ReactiveCommand OnClickUpdateButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// バージョン確認ボタンをクリックしたときの処理
        /// </summary>
        public ReactiveCommand OnClickVersionCheckButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 戻るをクリックしたときの処理
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 初期化時処理
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();


        #endregion

        #region パブリックメソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolInfoViewModel()
        {
            // With ReactiveProperty's default mode, a subscription receives the current value at
            // once, so these four handlers already run during construction, before any injected
            // property is set; the display handlers shown here use only the factories, singletons
            // and constants.
            Company.Subscribe(_ => _ModifyCompany());
            ServiceName.Subscribe(_ => _ModifyServiceName());
            ToolVersion.Subscribe(_ => _ModifyVersion());
            CopyRight.Subscribe(_ => _ModifyCopyRight());
            IsNotLatestVersion.Subscribe(x => IsNotLatestVersion.Value = x);
            // Each command forwards to a private handler. The update and version-check handlers
            // are async void, so their exceptions must be caught inside them, which both do with
            // an outer catch.
            ToolGuideHyperLinkCommand.Subscribe(_ => _ToolGuideHyperLinkAction());
            UserPolicyHyperLinkCommand.Subscribe(_ => _UserPolicyHyperLinkAction());
            PrecautionHyperLinkCommand.Subscribe(_ => _PrecautionHyperLinkAction());
            LicenseInfoHyperLinkCommand.Subscribe(_ => _LicenseInfoHyperLinkAction());
            OnClickUpdateButtonCommand.Subscribe(_ => _OnClickUpdateButtonAction());
            OnClickVersionCheckButtonCommand.Subscribe(_ => _OnClickVersionCheckButtonAction());
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
            // Uses the parameterless Subscribe overload; the load handler is what finally enables
            // the controls.
            OnLoadedCommand.Subscribe(() => _OnLoadedAction());
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// ツール案内ページURL格納用
        /// </summary>
        public string toolGuideLink;

        /// <summary>
        /// 更新ボタンクリック時の処理
        /// </summary>
        private async void _OnClickUpdateButtonAction()
        {
            // Every failure in the checks or the update is caught below, logged, and followed by a
            // step back in the ContentRegion journal.
            try
            {
                // One dialog controller serves every refusal message in this method.
                var controller = new MessageDialogController(InjectionModel);
                var client = GrpcClientSingleton.Instance.Client;
                // Asks the background service over gRPC which job it is running; the update may
                // only start when nothing is running.
                var executingServiceResult = await client.FetchExecutingServiceAsync(new Empty());
                var executingServiceResultWrapper = new ExecutingServiceResultWrapper(executingServiceResult);
                // From here on only the wrapper's Status is read.
                executingServiceResult = null;
                var executingState = executingServiceResultWrapper.Status;
                // Only NotExecuting goes on to the update. Every running-job state shows its own
                // message and stops, and any state not listed here is refused through the default
                // branch.
                switch (executingState)
                {
                    // 実行中の処理がない
                    case ExecutingServiceState.NotExecuting:
                        // Leaves the switch and continues to the auto-backup check below; every
                        // other branch returns without updating.
                        break;

                    // 定期バックアップ実行中、コマンド系は依存する処理によってエラー扱いになる
                    case ExecutingServiceState.NowRunngingBackup:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_090001__手動アップデート__自動バックアップ中はアップデート不可);
                        return;
                    case ExecutingServiceState.NowRestoringItems:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_100001__手動アップデート__復元中はアップデート不可);
                        return;
                    case ExecutingServiceState.NowDeletingItems:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_100002__手動アップデート__削除中はアップデート不可);
                        return;
                    case ExecutingServiceState.NowUploading:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_110004__手動アップデート__アップロード中はアップデート不可);
                        return;
                    case ExecutingServiceState.NowDownloading:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_110003__手動アップデート__ダウンロード中はアップデート不可);
                        return;
                    case ExecutingServiceState.NowMoving:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_110002__手動アップデート__移動中はアップデート不可);
                        return;
                    case ExecutingServiceState.NowCoping:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_110001__手動アップデート__コピー中はアップデート不可);
                        return;
                    // Covers any state not named above, which the message treats as several jobs
                    // running at once.
                    default:
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_110008__手動アップデート__複数実行中はアップデート不可);
                        return;
                }

                // 定期バックアップ（自動）実行中は、自動バックアップ詳細情報の取得で情報を置いてくる前提
                var currentAutoBackupResult = await client.FetchCurrentAutoBackupDetailAsync(new Empty());
                // Any status other than None (no auto backup running) stops the update.
                var currentAutoBackupResultWrapper = currentAutoBackupResult;
                // The result is used directly; despite its name, the variable holds the raw reply,
                // not a wrapper.
                currentAutoBackupResult = null;
                // A second check is needed because a running automatic backup is reported through
                // this call and not through the executing state; it reuses the auto-backup refusal
                // message.
                if (currentAutoBackupResultWrapper.Status != EachAutoBackupStatusCode.None)
                {
                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROH0100_090001__手動アップデート__自動バックアップ中はアップデート不可);
                    return;
                }

                // Hides the update offer before the download starts, so it cannot be started a
                // second time from this view.
                IsNotLatestVersion.Value = false;
                // 定期バックアップ（手動）実行中に更新ボタンクリック
                var navigationParameters = new NavigationParameters()
                {
                    {"Message", "ダウンロード中" }
                };
                // Replaces the content region with the progress view, passing the text it shows as
                // the "Message" parameter.
                RegionManager.RequestNavigate("ContentRegion", "ProgressRingView", navigationParameters);
                // 自動更新処理
                var controllerUpdate = new AutoUpdaterController();
                // Passes the running assembly's version, so the updater can compare it with what
                // it downloads, plus two callbacks whose timing is decided by
                // AutoUpdaterController.
                await controllerUpdate.ExecUpdate(
                    InjectionModel,
                    Assembly.GetExecutingAssembly().GetName().Version,
                    () =>
                    {
                        // The first callback stops the app service, but only when it is
                        // registered, so that it does not hold the files being replaced.
                        var appServiceController = new AppServiceController();
                        // 登録されている場合
                        if (appServiceController.IsRegisteredService())
                        {
                            appServiceController.Stop();
                        }
                    },
                    () => {
                        // Takes the text before the first dot of the assembly name; for an
                        // assembly named "Tool.App" it looks for processes named "Tool".
                        var processName = Assembly.GetExecutingAssembly().GetName().Name.Split(".")[0];
                        var processes = Process.GetProcessesByName(processName);
                        foreach (var p in processes)
                        {
                            // The current process is skipped so that it can still reach Shutdown
                            // below.
                            if (p.Id == Process.GetCurrentProcess().Id)
                                continue;
                            p.Kill();
                        }
                        // ファイルの切り替えが終了後、自身を終了させて、外部から新たに起動する
                        System.Windows.Application.Current.Shutdown();
                    }
                );

            }
            catch (Exception e)
            {
                // The error is only logged; no dialog is shown for a failed update.
                GalmeRen.Core.Utils.LogSingleton.Instance.Error(e);
                // 更新に失敗した時は前画面に戻る
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
            }

        }

        /// <summary>
        /// バージョン確認ボタンクリック時の処理
        /// </summary>
        private async void _OnClickVersionCheckButtonAction()
        {
            // Any failure in loading settings, reaching the server or parsing the version ends in
            // the outer catch and its "version XML missing" message.
            try
            {
                // Connection settings decide which protocol the version client uses.
                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                var connectSetting = new CipheredConnectSettingModel();
                try
                {
                    // On success the loaded settings are copied into connectSetting, which is used
                    // below.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                // catch文順序重要なので変更しないでください
                catch (FileNotExistException fileNotExistException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(fileNotExistException);

                    // For a missing file, a new setting is built holding one account entry with
                    // the logged-in account id. It is saved and then used for the request below,
                    // so the check goes ahead.
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);

                    // This is the only model in the new setting, since connectSetting was created
                    // empty above.
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException messagePackSerializationException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(messagePackSerializationException);

                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);

                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    // Any other error is passed up to the outer catch and not replaced by a
                    // default file.
                    throw;
                }

                var versionCheckXmlRepository = new VersionCheckXmlRepository();
                // The client is chosen by the InternetProtocol of the loaded or newly saved
                // setting.
                var client = versionCheckXmlRepository.GetClient(connectSetting.InternetProtocol);
                // Fetches the remote version information for the static remote file service name
                // from CoreConstFactory.
                var response = await client.GetAsync(InjectionModel, Core.Const.CoreConstFactory.Const.STATIC_REMOTE_FILE_SERVICE_NAME);
                // Only a positive CompareTo result sets the flag that offers the update. Every
                // other result shows the up-to-date message instead.
                if (System.Version.Parse(response.Version).CompareTo(Assembly.GetExecutingAssembly().GetName().Version) > 0)
                {
                    // This flag shows the update button; it stays set until the update handler
                    // clears it.
                    IsNotLatestVersion.Value = true;
                }
                else
                {
                    var controller = new MessageDialogController(InjectionModel);
                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_PROG0240_090001__最新バージョンアップデート__最新バージョンアップデート済);
                }
            }
            catch(Exception e)
            {
                GalmeRen.Core.Utils.LogSingleton.Instance.Error(e);
                var controller = new MessageDialogController(InjectionModel);
                // Parse errors, network errors and rethrown setting errors all end in this same
                // message.
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROG0240_090001__最新バージョン確認__バージョンアップ確認XMLが存在しない);
            }

        }

        /// <summary>
        /// 戻るボタンクリック時の処理
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            // Returns to whatever page the ContentRegion journal holds before this one.
            RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
        }

        /// <summary>
        /// ツール案内ページURLハイパーリンククリック時の処理
        /// </summary>
        private void _ToolGuideHyperLinkAction()
        {
            // UseShellExecute is needed on .NET (Core) for a URL to open in the default browser.
            // The link is the one chosen by _CheckToolGuideLink during load.
            Process.Start(new ProcessStartInfo(toolGuideLink) { UseShellExecute = true });
        }

        /// <summary>
        /// ご利用ガイドハイパーリンククリック時の処理
        /// </summary>
        private void _UserPolicyHyperLinkAction()
        {
            // Outside the business mode this empty model is passed to the view unchanged.
            var companyModel = new OEMCompanyModel();
            // Only the business mode loads the OEM company settings shown in the user guide.
            if (Core.Const.CoreConstFactory.Const.APP_MODE == AppMode.CaltevexEastBusiness)
            {
                var repository = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();
                try
                {
                    companyModel.Copy(repository.LoadDefault());
                }
                // catch文順序重要なので変更しないでください
                catch (FileNotExistException fileNotExistException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(fileNotExistException);
                    // A missing or unreadable file is replaced by an empty default on disk, and
                    // the view gets the still-empty companyModel.
                    repository.SaveDefault(new OEMCompanyModel());
                }
                catch (MessagePackSerializationException messagePackSerializationException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(messagePackSerializationException);
                    repository.SaveDefault(new OEMCompanyModel());
                }
                catch (Exception e)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(e);
                    throw;
                }
            }

            // The user policy view reads the company model from this parameter.
            var navigationParameters = new NavigationParameters
            {
                { "OEMCompanyModel", companyModel }
            };

            // Opens the modal layer, then registers the close callback before the view is shown,
            // so closing it re-enables this screen's controls.
            ModalDelegateModel.ModalDelegate(true);

            ModalDelegateModel.CloseModalDelegate = _OnCloseUserPolicyAction;
            IsEnableControl.Value = false;

            RegionManager.RequestNavigate("ModalRegion", "UserpolicyView", navigationParameters);
        }

        /// <summary>
        /// ご利用ガイド非活性化の処理
        /// </summary>
        private void _OnCloseUserPolicyAction()
        {
            // Undoes the IsEnableControl change made when the user guide was opened.
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// ご使用上の注意ハイパーリンククリック時の処理
        /// </summary>
        private void _PrecautionHyperLinkAction()
        {
            // Same sequence as the user guide link, but without navigation parameters.
            ModalDelegateModel.ModalDelegate(true);
            ModalDelegateModel.CloseModalDelegate = _OnClosePrecautionAction;
            IsEnableControl.Value = false;
            RegionManager.RequestNavigate("ModalRegion", "ImportantMatterDescriptionView");

        }

        /// <summary>
        /// ご使用上の注意非活性化の処理
        /// </summary>
        private void _OnClosePrecautionAction()
        {
            // Re-enables the controls after the precautions modal closes.
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// ライセンス情報ハイパーリンククリック時の処理
        /// </summary>
        private void _LicenseInfoHyperLinkAction()
        {
            // Same modal sequence as the other links, this time for the licence view.
            ModalDelegateModel.ModalDelegate(true);
            ModalDelegateModel.CloseModalDelegate = _OnCloseLicenseInfoAction;
            IsEnableControl.Value = false;
            RegionManager.RequestNavigate("ModalRegion", "LicenceView");
        }

        /// <summary>
        /// ライセンス情報非活性化の処理
        /// </summary>
        private void _OnCloseLicenseInfoAction()
        {
            // Re-enables the controls after the licence modal closes.
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// 会社マークを記載
        /// </summary>
        private void _ModifyCompany()
        {
            // In the business mode the mark comes from the company setting file; in every other
            // mode it is a fixed string.
            string company;
            if (Core.Const.CoreConstFactory.Const.APP_MODE == AppMode.CaltevexEastBusiness)
            {
                var settingRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                var companySettingModel = new CompanySettingModel();
                try
                {
                    companySettingModel.Copy(settingRepository.LoadDefault());
                }
                // catch文順序重要なので変更しないでください
                catch (FileNotExistException fileNotExistException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(fileNotExistException);
                    // A default file is written only when a company code is stored, so a tool with
                    // no code set does not create a company setting file.
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        settingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (MessagePackSerializationException messagePackSerializationException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(messagePackSerializationException);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        settingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (Exception e)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(e);
                    throw;
                }
                // After a failed load this reads the default value of a new CompanySettingModel.
                company = companySettingModel.OemCompanyName;
            }
            else
            {
                // Fixed company mark for every other app mode.
                company = "サンプル通信";
            }

            Company.Value = company;
        }

        /// <summary>
        /// サービス名を記載
        /// </summary>
        private void _ModifyServiceName()
        {
            // Reads the same company setting file as _ModifyCompany, with the same fallback rules.
            string serviceName = string.Empty;
            if (Core.Const.CoreConstFactory.Const.APP_MODE == AppMode.CaltevexEastBusiness)
            {
                var settingRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                var companySettingModel = new CompanySettingModel();
                try
                {
                    companySettingModel.Copy(settingRepository.LoadDefault());
                }
                // catch文順序重要なので変更しないでください
                catch (FileNotExistException fileNotExistException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(fileNotExistException);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        settingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (MessagePackSerializationException messagePackSerializationException)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(messagePackSerializationException);
                    if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                    {
                        settingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (Exception e)
                {
                    GalmeRen.Core.Utils.LogSingleton.Instance.Error(e);
                    throw;
                }
                // The OEM service name is followed by a fixed tool suffix; an empty name still
                // leaves the suffix with a leading space.
                serviceName = $"{companySettingModel.OemServiceName} 大容量バックアップ専用ツール";
            }
            else
            {
                // Other modes show the application name constant.
                serviceName = Core.Const.CoreConstFactory.Const.APPLICATION_NAME;
            }

            ServiceName.Value = serviceName;
        }


        /// <summary>
        /// バージョンを記載
        /// </summary>
        private void _ModifyVersion()
        {
            string fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            ToolVersion.Value = "v" + fileVersion;
        }

        /// <summary>
        /// コピーライトを記載
        /// </summary>
        private void _ModifyCopyRight()
        {
            CopyRight.Value = GalmeRen.Const.UiConstFactory.Const.TOOL_COPYRIGHT;
        }

        /// <summary>
        /// ツール案内ページURLをリンクに表示するかチェック
        /// </summary>
        private void _CheckToolGuideLink()
        {
            // Unlike the display methods, this loads the company settings in every app mode, with
            // the same rules for missing or unreadable files.
            var settingRepository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
            var companySettingModel = new CompanySettingModel();
            try
            {
                companySettingModel.Copy(settingRepository.LoadDefault());
            }
            // catch文順序重要なので変更しないでください
            catch (FileNotExistException fileNotExistException)
            {
                GalmeRen.Core.Utils.LogSingleton.Instance.Error(fileNotExistException);
                if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                {
                    settingRepository.SaveDefault(new CompanySettingModel());
                }
            }
            catch (MessagePackSerializationException messagePackSerializationException)
            {
                GalmeRen.Core.Utils.LogSingleton.Instance.Error(messagePackSerializationException);
                if (!string.IsNullOrWhiteSpace(OEMCompanySingleton.Instance.LoadCompanyCode()))
                {
                    settingRepository.SaveDefault(new CompanySettingModel());
                }
            }
            catch (Exception e)
            {
                GalmeRen.Core.Utils.LogSingleton.Instance.Error(e);
                throw;
            }

            // An empty or null link in the settings falls back to the constant link. A link made
            // only of spaces is kept here.
            if (!string.IsNullOrEmpty(companySettingModel.ToolGuideLink))
            {
                toolGuideLink = companySettingModel.ToolGuideLink;
            }
            else
            {
                toolGuideLink = GalmeRen.Const.UiConstFactory.Const.TOOL_GUIDE_LINK;
            }

            // Only the link caption depends on the app mode; the link itself does not.
            if (Core.Const.CoreConstFactory.Const.APP_MODE == AppMode.CaltevexEastBusiness)
            {
                ToolGuide.Value = "専用ツールのご案内";
            }
            else
            {
                ToolGuide.Value = "専用ツールのご案内、ご利用ガイドページ";
            }
            // A link of only spaces passes the check above but hides the hyperlink here, so the
            // view never offers a blank address.
            ShouldShowToolGuideHyperLink.Value = !string.IsNullOrWhiteSpace(toolGuideLink);
        }

        /// <summary>
        /// 初期化時処理
        /// </summary>
        private void _OnLoadedAction()
        {
            // Refreshes every displayed value now that the view is loaded; the caption and link
            // are set only here.
            _ModifyCompany();
            _ModifyServiceName();
            _ModifyCopyRight();
            _ModifyVersion();
            _CheckToolGuideLink();
            // Controls are enabled only after all reads finish. If a rethrown settings error stops
            // this method, they stay disabled.
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// Disposing each property and command also ends the subscriptions made in the constructor,
        /// so no handler runs after the view model is released.
        /// </summary>
        public void Dispose()
        {
            ShouldShowToolGuideHyperLink.Dispose();
            Company.Dispose();
            ServiceName.Dispose();
            ToolGuide.Dispose();
            ToolVersion.Dispose();
            CopyRight.Dispose();
            IsNotLatestVersion.Dispose();
            IsEnableControl.Dispose();
            ToolGuideHyperLinkCommand.Dispose();
            UserPolicyHyperLinkCommand.Dispose();
            PrecautionHyperLinkCommand.Dispose();
            LicenseInfoHyperLinkCommand.Dispose();
            OnClickUpdateButtonCommand.Dispose();
            OnClickVersionCheckButtonCommand.Dispose();
            OnClickBackButtonCommand.Dispose();
            OnLoadedCommand.Dispose();
        }

        #endregion
    }
}
