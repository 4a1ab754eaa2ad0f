/*
 * Backs the settings screen, showing the signed-in account's display name and authentication type
 * in a header and turning four button commands into Prism region navigation. The back command
 * returns the main content region to the main menu, and the other three put the backup,
 * notification or tool settings view into the preference region. On each arrival the header is
 * refilled from the injected common model and SelectedIndex moves from -1 to 0, and on leaving it
 * goes back to -1. RegionManager and InjectionModel come from Unity property injection, which runs
 * after the constructor.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Models;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using System;

namespace GalmeRen.UserControls.Preference.ViewModels
{
	/// <summary>
	/// 設定ビューアウトレット
	/// </summary>
	public class PreferenceViewModel : BindableBase, IDisposable, INavigationAware
	{
		/// <summary>
		/// 選択インデックス
		/// </summary>
		public ReactiveProperty<int> SelectedIndex { get; set; } = new ReactiveProperty<int>();
		/// <summary>
		/// モーダル
		/// </summary>
		public ReactiveProperty<bool> IsVisibleModal { get; set; } = new ReactiveProperty<bool>();
		/// <summary>
		/// ヘッダ用ユーザ名
		/// </summary>
		public ReactiveProperty<string> HeaderUserName { get; } = new ReactiveProperty<string>();
		/// <summary>
		/// ヘッダ用認証種別
		/// </summary>
		public ReactiveProperty<AuthenticationType> HeaderAuthType { get; } = new ReactiveProperty<AuthenticationType>();
		/// <summary>
		/// 戻るボタンクリック
		/// </summary>
		public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
		/// <summary>
		/// 通知設定ボタンクリック
		/// </summary>
		public ReactiveCommand OnClickNotifyPreferenceCommand { get; } = new ReactiveCommand();
		/// <summary>
		/// バックアップ設定ボタンクリック
		/// </summary>
		public ReactiveCommand OnClickBackupPreferenceCommand { get; } = new ReactiveCommand();
		/// <summary>
		/// ツール設定ボタンクリック
		/// </summary>
		public ReactiveCommand OnClickToolPreferenceCommand { get; } = new ReactiveCommand();
		/// <summary>
		/// Mirror of HeaderUserName, kept by the constructor's subscription; SetProperty raises
		/// PropertyChanged under the name _HeaderUserName only when the text differs.
		/// </summary>
		private string _headerUserName;
		private string _HeaderUserName
		{
			get => _headerUserName;
			set => SetProperty(ref _headerUserName, value);
		}
		/// <summary>
		/// Mirror of HeaderAuthType, filled the same way as _headerUserName.
		/// </summary>
		private AuthenticationType _headerAuthType;
		private AuthenticationType _HeaderAuthType
		{
			get => _headerAuthType;
			set => SetProperty(ref _headerAuthType, value);
		}
		/// <summary>
		/// リージョンマネージャ
		/// </summary>
		[Unity.Dependency]
		public IRegionManager RegionManager { get; set; }
		[Unity.Dependency]
		public Prism.Ioc.IContainerProvider ContainerProvider { get; set; }
		/// <summary>
		/// 注入オブジェクトモデル
		/// </summary>
		[Unity.Dependency]
		public CommonInjectionModel InjectionModel { get; set; }
		/// <summary>
		/// モーダルデリゲートモデル
		/// </summary>
		[Unity.Dependency]
		public ModalDelegateModel ModalDelegateModel { get; set; }
		/// <summary>
		/// 初期化
		/// </summary>
		public PreferenceViewModel()
		{
			// binding
			HeaderUserName.Subscribe(x => _HeaderUserName = x);
			// A ReactiveProperty sends its current value on Subscribe, so both mirrors are set to
			// their defaults here, before any navigation.
			HeaderAuthType.Subscribe(x => _HeaderAuthType = x);
			// A command runs its handler only when executed, and by then RegionManager has been
			// injected.
			OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
			OnClickBackupPreferenceCommand.Subscribe(_ => _OnClickBackupPreferenceAction());
			OnClickNotifyPreferenceCommand.Subscribe(_ => _OnClickNotifyPreferenceAction());
			OnClickToolPreferenceCommand.Subscribe(_ => _OnClickToolPreferenceAction());

			// init
			SelectedIndex.Value = -1;
		}
		/// <summary>
		/// 戻るボタンクリック
		/// </summary>
		private void _OnClickBackButtonAction()
		{
			// 戻る
			RegionManager.RequestNavigate("ContentRegion", nameof(MainMenu.Views.MainMenuView));
		}
		/// <summary>
		/// バックアップ設定ボタンクリック
		/// </summary>
		private void _OnClickBackupPreferenceAction()
		{
			// バックアップ設定へ
			RegionManager.RequestNavigate("PreferenceRegion", nameof(Views.BackupPreferenceView));
		}
		/// <summary>
		/// 通知設定ボタンクリック
		/// </summary>
		private void _OnClickNotifyPreferenceAction()
		{
			// 通知設定へ
			RegionManager.RequestNavigate("PreferenceRegion", nameof(Views.NotifyPreferenceView));
		}
		/// <summary>
		/// ツール設定ボタンクリック
		/// </summary>
		private void _OnClickToolPreferenceAction()
		{
			// ツール設定へ
			RegionManager.RequestNavigate("PreferenceRegion", nameof(Views.ToolPreferenceView));
		}
		// IDisposable, Interface
		public void Dispose()
		{
			IsVisibleModal.Dispose();
			HeaderUserName.Dispose();
			HeaderAuthType.Dispose();
			OnClickBackButtonCommand.Dispose();
			OnClickNotifyPreferenceCommand.Dispose();
			OnClickBackupPreferenceCommand.Dispose();
			OnClickToolPreferenceCommand.Dispose();
		}
		// INavigationAware, Interface
		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			// These are read on each arrival, so the header follows whatever account the common
			// model holds at that moment.
			HeaderUserName.Value = InjectionModel.DisplayName;
			HeaderAuthType.Value = InjectionModel.AuthType;
			// Index 0 selects the first entry once the view is shown.
			SelectedIndex.Value = 0;
		}
		// INavigationAware, Interface
		public bool IsNavigationTarget(NavigationContext navigationContext) => true;
		// INavigationAware, Interface
		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
			// Resetting to -1 makes the next arrival's assignment of 0 a real change, because
			// ReactiveProperty skips repeated equal values by default; without it a second visit
			// would raise nothing.
			SelectedIndex.Value = -1;
		}
	}
}
