/*
 * Wires the application's views into Prism as a module. RegisterTypes, which Prism runs before
 * OnInitialized, registers the views that are reached by name through RequestNavigate and the
 * dialogs opened through IDialogService. OnInitialized resolves the region manager and attaches
 * view types to named regions, so each view is created and added when a region with that name is
 * created. Most features are spread over both methods: a screen is placed in ContentRegion, and
 * its sub-views, detail popups and dialogs go to their own regions or to the dialog service.
 */
using GalmeRen.UserControls.About.Modal.Views;
using GalmeRen.UserControls.About.Views;
using GalmeRen.UserControls.ChangeName.ViewModels;
using GalmeRen.UserControls.ChangeName.Views;
using GalmeRen.UserControls.CopySetting.ViewModels;
using GalmeRen.UserControls.CopySetting.Views;
using GalmeRen.UserControls.CreateFolder.ViewModels;
using GalmeRen.UserControls.CreateFolder.Views;
using GalmeRen.UserControls.Delete.ViewModels;
using GalmeRen.UserControls.Delete.Views;
using GalmeRen.UserControls.Download.ViewModels;
using GalmeRen.UserControls.Download.Views;
using GalmeRen.UserControls.FolderList.Views;
using GalmeRen.UserControls.History.Modal.Views;
using GalmeRen.UserControls.History.Views;
using GalmeRen.UserControls.ImportantMatterDescription.Views;
using GalmeRen.UserControls.Login.Views;
using GalmeRen.UserControls.MainMenu.Views;
using GalmeRen.UserControls.Move.ViewModels;
using GalmeRen.UserControls.Move.Views;
using GalmeRen.UserControls.MessageDialog.ViewModels;
using GalmeRen.UserControls.MessageDialog.Views;
using GalmeRen.UserControls.NetworkDriveDialog.ViewModels;
using GalmeRen.UserControls.NetworkDriveDialog.Views;
using GalmeRen.UserControls.NetworkDriveRestoreDialog.ViewModels;
using GalmeRen.UserControls.NetworkDriveRestoreDialog.Views;
using GalmeRen.UserControls.Preference.CommonPreference.Views;
using GalmeRen.UserControls.Preference.Modal.Views;
using GalmeRen.UserControls.Preference.Views;
using GalmeRen.UserControls.Restore.ViewModels;
using GalmeRen.UserControls.Restore.Views;
using GalmeRen.UserControls.SyncFolder.ViewModels;
using GalmeRen.UserControls.SyncFolder.Views;
using GalmeRen.UserControls.Userpolicy.Views;
using GalmeRen.UserControls.WestLineActor.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace GalmeRen.UserControls
{
	/// <summary>
	/// Region names here are plain strings. They are not checked against anything, so a name that
	/// differs from the region's declared name only means the view is never added.
	/// </summary>
	public class UserControlsModule : IModule
	{
		/// <summary>
		/// ユーザーコントロールの登録
		/// </summary>
		public void OnInitialized(IContainerProvider containerProvider)
		{
			// The region manager is resolved from the container and not injected, so these
			// registrations go to the same region manager the views navigate with.
			var regionManager = containerProvider.Resolve<IRegionManager>();

			// All of these types are attached to the single ContentRegion, in the order of these
			// calls. LoginView is also registered for navigation as "LoginView" below, which is
			// the name WestLineActorView passes to RequestNavigate.
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(LoginView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(LoginLockView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(TerminalAuthKeyRegisterView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(MainMenuView));

			// フォルダ管理
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(FolderView));
			// These regions sit inside the folder screen. Their views are only created once that
			// screen creates the regions.
			regionManager.RegisterViewWithRegion("FolderOperationRegion", typeof(FolderOperationView));
			regionManager.RegisterViewWithRegion("FolderTreeRegion", typeof(FolderTreeView));
			regionManager.RegisterViewWithRegion("OnlineFolderTreeRegion", typeof(OnlineFolderTreeView));
			regionManager.RegisterViewWithRegion("SecurityFolderTreeRegion", typeof(SecurityFolderTreeView));
			regionManager.RegisterViewWithRegion("FolderListRegion", typeof(FolderListView));
			regionManager.RegisterViewWithRegion("FolderStatusRegion", typeof(FolderStatusView));

			// SwitchingScreenView is also registered for navigation under the same name in
			// RegisterTypes, so the region can be filled by discovery and later navigated by name.
			regionManager.RegisterViewWithRegion("SyncFolderRegion", typeof(SwitchingScreenView));

			// 履歴
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(HistoryView));
			regionManager.RegisterViewWithRegion("HistoryRegion", typeof(BackupHistoryView));
			// ModalRegion is shared by detail views from many features, so the region receives
			// several views.
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(BackupHistoryDetailView));
			regionManager.RegisterViewWithRegion("HistoryRegion", typeof(RestoreHistoryView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(RestoreHistoryDetailView));

			// 重要事項説明
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(ImportantMatterDescriptionView));

			// ご利用条件
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(UserpolicyView));

			// オプション
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(PreferenceView));
			// The three preference views share PreferenceRegion, which belongs to PreferenceView,
			// itself registered to ContentRegion just above.
			regionManager.RegisterViewWithRegion("PreferenceRegion", typeof(BackupPreferenceView));
			regionManager.RegisterViewWithRegion("PreferenceRegion", typeof(NotifyPreferenceView));
			regionManager.RegisterViewWithRegion("PreferenceRegion", typeof(ToolPreferenceView));

			// These preference pages are registered twice, once here for ContentRegion and again
			// below for ModalRegion. A view is then created for whichever of the two regions
			// exists.
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(OldToolInheritPreferenceView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(BackupDestinationPreferenceView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(BackupSourcePreferenceView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(BackupTimingPreferenceView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(ProxyPreferenceView));
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(MailAddressRegistrationView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(OldToolInheritPreferenceView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(BackupDestinationPreferenceView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(BackupSourcePreferenceView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(BackupTimingPreferenceView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(ProxyPreferenceView));

			// このツールについて
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(AboutView));
			// ImportantMatterDescriptionView and UserpolicyView were already attached to
			// ContentRegion above. Here they are attached to ModalRegion as well.
			regionManager.RegisterViewWithRegion("AboutRegion", typeof(ToolInfoView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(LicenceView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(ImportantMatterDescriptionView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(UserpolicyView));


			// 西回線認証代行
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(WestLineActorView));

			// モーダル表示
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(MailNotifyPreferenceView));
			// These views are attached only to ModalRegion and to no other region.
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(ExtensionExclusionPreferenceView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(DifferenceComparisonView));
			regionManager.RegisterViewWithRegion("ModalRegion", typeof(IPv6PreferenceView));

			// 処理中表示
			regionManager.RegisterViewWithRegion("ContentRegion",typeof(ProgressRing.Views.ProgressRingView));
			// The same progress view type is attached to three regions, so a ring is created in
			// each of them that exists. The last region name is used only for the IPv6 preference
			// page.
			regionManager.RegisterViewWithRegion("ProgressRegion",typeof(ProgressRing.Views.ProgressRingView));
            regionManager.RegisterViewWithRegion("ProgressRegionIPv6Preference", typeof(ProgressRing.Views.ProgressRingView));
		}

		/// <summary>
		/// NavigationRegionのViewの初期化と、DialogServiceに登録したいもの
		/// </summary>
		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			// Navigation Regionで使うViewのコンストラクタ注入で受けるもの
			containerRegistry.RegisterForNavigation<LoginView>("LoginView");

			// DialogServiceで使うダイアログ固有のViewModelを設定する
			// DialogService側のshowDialogメソッドでパラメータを受けるため、ViewModelにParameterが渡ってくる
			// Viewの中に、IDialogAware.RequestCloseの実装が必要
			// ※falseを返却するとモーダルの[X]押下では閉じなくなる

			// メッセージ表示 ※OKCancel.cs
			containerRegistry.RegisterDialog<MessageDialogView, MessageDialogViewModel>();

			// RegisterDialog without a name registers each dialog under its view type's name,
			// which is the string callers pass to IDialogService.
			containerRegistry.RegisterDialog<NetworkDriveDialogView, NetworkDriveDialogViewModel>();
            containerRegistry.RegisterDialog<NetworkDriveRestoreDialogView, NetworkDriveRestoreDialogViewModel>();

			// 削除 ※DeleteConfirmDialog.cs
			containerRegistry.RegisterDialog<DeleteConfirmDialogView, DeleteConfirmDialogViewModel>();

			// 復元(選択)
			containerRegistry.RegisterDialog<RestorePointSelectorDialogView, RestorePointSelectorDialogViewModel>();

			// 名称変更
			containerRegistry.RegisterDialog<ChangeNameConfirmDialogView, ChangeNameConfirmDialogViewModel>();

			// フォルダ作成
			containerRegistry.RegisterDialog<CreateFolderConfirmDialogView, CreateFolderConfirmDialogViewModel>();

			// 設定のコピー
			containerRegistry.RegisterDialog<CopySettingConfirmDialogView, CopySettingConfirmDialogViewModel>();

			// 移動警告
			containerRegistry.RegisterDialog<MoveWarningConfirmDialogView,MoveWarningConfirmDialogViewModel>();


			// 共有機能画面の追加
			containerRegistry.RegisterForNavigation<SwitchingScreenView>("SwitchingScreenView");
			// Each navigation name is the same as its type name. RequestNavigate calls must use
			// these exact strings.
			containerRegistry.RegisterForNavigation<NewCreateView>("NewCreateView");
			containerRegistry.RegisterForNavigation<NewCreateConfirmView>("NewCreateConfirmView");
			containerRegistry.RegisterForNavigation<ShowDetailView>("ShowDetailView");
			containerRegistry.RegisterForNavigation<DeleteView>("DeleteView");
			containerRegistry.RegisterForNavigation<SettingChangeView>("SettingChangeView");
			containerRegistry.RegisterForNavigation<SettingChangeConfirmView>("SettingChangeConfirmView");
			containerRegistry.RegisterForNavigation<WithdrawalView>("WithdrawalView");

			// These dialogs are registered under their view type names, like the ones above.
			containerRegistry.RegisterDialog<SyncFolderDialogView, SyncFolderDialogViewModel>();
			containerRegistry.RegisterDialog<AddMemberDialogView, AddMemberDialogViewModel>();
			containerRegistry.RegisterDialog<GetHistoryDialogView, GetHistoryDialogViewModel>();
			containerRegistry.RegisterDialog<DownloadGenerationSelectorDialogView, DownloadGenerationSelectorDialogViewModel>();

            // ダウンロード画面の追加
            containerRegistry.RegisterDialog<DownloadProgressDialogView, DownloadProgressDialogViewModel>();
		}
	}
}
