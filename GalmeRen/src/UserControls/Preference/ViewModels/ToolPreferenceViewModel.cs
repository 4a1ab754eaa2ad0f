/*
 * Keeps the two tool settings, automatic updating and debug logging, in step between the
 * per-account settings file and the toggles bound to this tab. When the tab becomes active, the
 * file is read into both Model and the reactive properties, with _isLoading set so the change
 * handlers ignore those writes. A user toggle goes through the handlers, which proceed only when
 * AppServiceControllerHelper.IsRunning returns true. They ask every backup source for its
 * automatic backup status and save only when all report None; otherwise they restore the toggle
 * from Model under _isUndo, so Model holds the last accepted values and is the source for every
 * revert. The proxy text click opens a modal proxy view and disables the controls until its close
 * delegate runs.
 */
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.Models;
using GalmeRen.Utils.Delegates;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using MessagePack;
using Prism;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalmeRen.UserControls.Preference.ViewModels
{
	/// <summary>
	/// ツール設定ビューモデル
	/// </summary>
	public class ToolPreferenceViewModel : BindableBase, IDisposable, IJournalAware, IActiveAware
	{
		/// <summary>
		/// Prism sets this on region-hosted views that implement IActiveAware as the tab is shown
		/// or hidden.
		/// </summary>
		private bool _isActive;
		/// <summary>
		/// アクティブ状態
		/// </summary>
		public bool IsActive
		{
			get => _isActive;
			// The callback runs only when the value actually changes, so setting an already active
			// tab active again does not reload the file.
			set => SetProperty(ref _isActive, value, _RaiseIsActiveChanged);
		}
		/// <summary>
		/// IsActive変更時処理
		/// </summary>
		public event EventHandler IsActiveChanged = null;
		/// <summary>
		/// タブタイトル
		/// </summary>
		public string TabTitle => "ツール設定";
		/// <summary>
		/// リージョンマネージャ
		/// </summary>
		[Unity.Dependency]
		public IRegionManager RegionManager { get; set; }
		/// <summary>
		/// 共通注入モデル
		/// </summary>
		[Unity.Dependency]
		public CommonInjectionModel InjectionModel { get; set; }
		/// <summary>
		/// ダイアログサービス
		/// </summary>
		[Unity.Dependency]
		public IDialogService DialogService { get; set; }
		/// <summary>
		/// モーダルデリゲートモデル
		/// </summary>
		[Unity.Dependency]
		public ModalDelegateModel ModalDelegateModel { get; set; }
		/// <summary>
		/// 設定ツールモデル
		/// </summary>
		private ToolPreferenceModel _model = new ToolPreferenceModel();
		/// <summary>
		/// ツール設定情報
		/// </summary>
		public ToolPreferenceModel Model
		{
			// Last values accepted and saved; the handlers copy from here when they undo a toggle.
			get => _model;
			set => SetProperty(ref _model, value);
		}
		/// <summary>
		/// サーバからの更新処理を有効化する
		/// </summary>
		public ReactiveProperty<bool> IsEnableAutoUpdate { get; set; } = new ReactiveProperty<bool>();
		/// <summary>
		/// デバッグログを有効化する
		/// </summary>
		public ReactiveProperty<bool> IsEnableDebugLog { get; set; } = new ReactiveProperty<bool>();
		/// <summary>
		/// 各部一括使用可否切替
		/// </summary>
		public ReactiveProperty<bool> IsEnableControl { get; set; } = new ReactiveProperty<bool>();
		/// <summary>
		/// テキストボックスのクリック
		/// </summary>
		public ReactiveCommand OnClickProxyTextCommand { get; } = new ReactiveCommand();
		/// <summary>
		/// ローディング中フラグ
		/// </summary>
		private bool _isLoading = false;
		/// <summary>
		/// アンドゥフラグ
		/// </summary>
		private bool _isUndo = false;
		/// <summary>
		/// 初期化
		/// </summary>
		public ToolPreferenceViewModel()
		{
			// These subscriptions fire at once with false, but InjectionModel is still null then
			// because property injection comes after the constructor, so the handlers do nothing.
			IsEnableAutoUpdate.Subscribe(x => _ModifyIsEnableAutoUpdateAction(x));
			IsEnableDebugLog.Subscribe(x => _ModifyIsEnableDebugLogAction(x));
			OnClickProxyTextCommand.Subscribe(_ => _OnClickProxyTextAction());
		}
		/// <summary>
		/// アクティブ変更時イベント
		/// </summary>
		private void _OnActiveChanged()
		{
			IsActiveChanged?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// IsActiveChanged
		/// </summary>
		protected void _RaiseIsActiveChanged()
		{
			// Only activation loads; becoming inactive leaves every field as it is.
			if (IsActive)
			{
				// Starts with default values, which stay in place when the load below fails, so a
				// missing or unreadable file shows the same defaults that are written back to it.
				ToolSettingModel loadModel = new ToolSettingModel();
				ToolSettingModelRepository toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
				MessageDialogController dialogController = new MessageDialogController(InjectionModel);
				try
				{
					try
					{
						loadModel.Copy(toolSettingRepository.LoadDefault(InjectionModel.AccountId));
					}
					catch (FileNotExistException ex)
					{
						LogSingleton.Instance.Error(ex);
						dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗, null);
						// Rewrites the file with defaults so the next load finds a readable file.
						toolSettingRepository.SaveDefault(new ToolSettingModel(), InjectionModel.AccountId);
					}
					catch (MessagePackSerializationException ex)
					{
						// Contents that cannot be deserialised are handled like a missing file.
						LogSingleton.Instance.Error(ex);
						dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗, null);
						toolSettingRepository.SaveDefault(new ToolSettingModel(), InjectionModel.AccountId);
					}
					catch (Exception)
					{
						throw;
					}
					finally
					{
					}
				}
				catch (Exception ex)
				{
					// Anything else, including a failure of the recovery SaveDefault, is logged
					// and rethrown out of the IsActive setter, and this call then enables no
					// controls.
					LogSingleton.Instance.Error(ex);
					throw;
				}
				// イベント処理を起こさない
				_isLoading = true;
				// Each assignment runs the change handler synchronously up to its _isLoading
				// check, which comes before any await, so the flag is still set when the handler
				// reads it.
				IsEnableAutoUpdate.Value = Model.IsEnableAutoUpdate = loadModel.IsEnableAutoUpdate;
				IsEnableDebugLog.Value = Model.IsEnableDebugLog = loadModel.IsEnableDebugLog;
				_isLoading = false;
				// Controls are enabled only after a completed load.
				IsEnableControl.Value = true;
			}
		}
		/// <summary>
		/// バックアップ設定取得
		/// </summary>
		private BackupSettingModel _GetBackupSetting()
		{
			// Unlike the tool-setting load, recovery here rewrites the defaults and reads the file
			// back, so the result reflects what is on disk; any exception, including one from that
			// recovery, is logged and rethrown.
			try
			{
				BackupSettingModel loadModel = new BackupSettingModel();
				BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
				MessageDialogController dialogController = new MessageDialogController(InjectionModel);
				try
				{
					loadModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
				}
				catch (FileNotExistException ex)
				{
					LogSingleton.Instance.Error(ex);
					dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗, null);
					backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
					loadModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
				}
				catch (MessagePackSerializationException ex)
				{
					LogSingleton.Instance.Error(ex);
					dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗, null);
					backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
					loadModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
				}
				return loadModel;
			}
			catch (Exception ex)
			{
				LogSingleton.Instance.Error(ex);
				throw;
			}
		}
		/// <summary>
		/// サービスの状態を確認する
		/// </summary>
		private void _CheckServiceState()
		{
			try
			{
				// Starts the service when IsRegisteredService is true and IsRunning is false; the
				// two listed exception types are only logged, and anything else propagates to the
				// caller.
				AppServiceController appServiceController = new AppServiceController();
				if (appServiceController.IsRegisteredService())
				{
					if (!appServiceController.IsRunning())
					{
						appServiceController.Start();
					}
				}
			}
			catch (System.InvalidOperationException ex)
			{
				LogSingleton.Instance.Error(ex);
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				LogSingleton.Instance.Error(ex);
			}
		}
		/// <summary>
		/// 自動更新可否変更時
		/// </summary>
		public async void _ModifyIsEnableAutoUpdateAction(bool value)
		{
			// Null only before injection, as during the constructor's first subscription call.
			if (InjectionModel != null)
			{
				try
				{
					// When AppServiceControllerHelper.IsRunning returns false, neither Model nor
					// the file changes.
					if (AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
					{
						// サービスが起動中
						if (_isLoading || _isUndo)
						{
							// ロード中 または 値のアンドゥ中
							return;
						}
						// 値へ反映
						MessageDialogController dialogController = new MessageDialogController(InjectionModel);
						BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
						BackupSettingModel backupSettingModel = _GetBackupSetting();
						// One status request per backup source, all started before the await; a
						// fault in any of them surfaces at WhenAll and goes to the catch below.
						List<Task<EachAutoBackupStatusCode>> tasks = new List<Task<EachAutoBackupStatusCode>>();
						foreach (var backupSource in backupSettingModel.BackupSourceList)
						{
							tasks.Add(backupSource.GetAutoBackupStatusCode());
						}
						EachAutoBackupStatusCode[] results = await Task.WhenAll(tasks);
						// All is true for an empty source list, so with no backup sources the
						// change is saved. Example: statuses None and None save, while None plus
						// any other code shows the dialog and reverts.
						if (results.All(x => x == EachAutoBackupStatusCode.None))
						{
							// モデルを更新
							Model.IsEnableAutoUpdate = value;
							// Model is set first so _Save writes the new value, and the undo
							// assigns !value, which is the state before a bool toggle. Example:
							// switching on gives value true, and a failed write sets both back to
							// false.
							_Save(() => IsEnableAutoUpdate.Value = Model.IsEnableAutoUpdate = !value);
						}
						else
						{
							dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更, null);
							// バインディングと一致させる
							_isUndo = true;
							IsEnableAutoUpdate.Value = Model.IsEnableAutoUpdate;
							_isUndo = false;
						}
					}
				}
				catch (Exception ex)
				{
					LogSingleton.Instance.Error(ex);
					_CheckServiceState();
				}
				finally
				{
				}
			}
		}
		/// <summary>
		/// デバッグログ可否変更時
		/// </summary>
		public async void _ModifyIsEnableDebugLogAction(bool value)
		{
			// Follows the same path as the automatic update handler, with an added confirmation
			// step when debug logging is turned on.
			if (InjectionModel != null)
			{
				try
				{
					if (AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
					{
						// サービスが起動中
						if (_isLoading || _isUndo)
						{
							return;
						}
						// 値へ反映
						MessageDialogController dialogController = new MessageDialogController(InjectionModel);
						BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
						BackupSettingModel backupSettingModel = _GetBackupSetting();
						List<Task<EachAutoBackupStatusCode>> tasks = new List<Task<EachAutoBackupStatusCode>>();
						foreach (var backupSource in backupSettingModel.BackupSourceList)
						{
							tasks.Add(backupSource.GetAutoBackupStatusCode());
						}
						EachAutoBackupStatusCode[] results = await Task.WhenAll(tasks);
						if (results.All(x => x == EachAutoBackupStatusCode.None))
						{
							// デバッグログを取る場合の警告ダイアログの出力
							if (value == true)
							{
								// Only switching on asks for confirmation; switching off goes
								// straight to saving.
								var messageResult = dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_LVPROF0400_090001__ログ出力設定__ログ出力レベル設定をトラブル対応用に切り替え);
								// Any answer other than Yes restores the toggle from Model and
								// saves nothing.
								if (messageResult != ButtonResult.Yes)
								{
									// バインディングと一致させる
									_isUndo = true;
									IsEnableDebugLog.Value = Model.IsEnableDebugLog;
									_isUndo = false;
									return;
								}
							}
							// モデルを更新
							Model.IsEnableDebugLog = value;
							// Saves, or reverts to !value on a failed write, exactly as in the
							// automatic update handler.
							_Save(() => IsEnableDebugLog.Value = Model.IsEnableDebugLog = !value);
						}
						else
						{
							dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更, null);
							// バインディングと一致させる
							_isUndo = true;
							IsEnableDebugLog.Value = Model.IsEnableDebugLog;
							_isUndo = false;
						}
					}
				}
				catch (Exception ex)
				{
					LogSingleton.Instance.Error(ex);
					_CheckServiceState();
				}
				finally
				{
				}
			}
		}
		/// <summary>
		///  テキストボックスのクリック時
		/// </summary>
		private async void _OnClickProxyTextAction()
		{
			// Opens the proxy modal only when no backup source reports a status other than None;
			// unlike the toggle handlers, it checks neither InjectionModel nor the service first.
			try
			{
				MessageDialogController dialogController = new MessageDialogController(InjectionModel);
				BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
				BackupSettingModel backupSettingModel = _GetBackupSetting();
				List<Task<EachAutoBackupStatusCode>> tasks = new List<Task<EachAutoBackupStatusCode>>();
				foreach (var backupSource in backupSettingModel.BackupSourceList)
				{
					tasks.Add(backupSource.GetAutoBackupStatusCode());
				}
				EachAutoBackupStatusCode[] results = await Task.WhenAll(tasks);
				if (results.All(x => x == EachAutoBackupStatusCode.None))
				{
					ModalDelegateModel.ModalDelegate.Invoke(true);
					// Registers _OnCloseProxyTextAction as the close delegate, which re-enables
					// the controls disabled on the next line.
					ModalDelegateModel.CloseModalDelegate = new CloseModalDelegate(_OnCloseProxyTextAction);
					IsEnableControl.Value = false;
					NavigationParameters param = new NavigationParameters();
					// The view receives IsModalRegion set to true among its navigation parameters.
					param.Add("IsModalRegion", true);
					RegionManager.RequestNavigate("ModalRegion", nameof(CommonPreference.Views.ProxyPreferenceView), param);
				}
				else
				{
					dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更, null);
				}
			}
			catch (Grpc.Core.RpcException ex)
			{
				LogSingleton.Instance.Error(ex);
				// An Unavailable status still opens the modal exactly as the success path does;
				// any other RPC status shows the E_COMMON_090043 message and stops.
				if (ex.StatusCode != Grpc.Core.StatusCode.Unavailable)
				{
					MessageDialogController dialogController = new MessageDialogController(InjectionModel);
					dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090043__共通__サービスが停止している為設定変更できない, null);
					return;
				}
				ModalDelegateModel.ModalDelegate.Invoke(true);
				ModalDelegateModel.CloseModalDelegate = new CloseModalDelegate(_OnCloseProxyTextAction);
				IsEnableControl.Value = false;
				NavigationParameters param = new NavigationParameters();
				param.Add("IsModalRegion", true);
				RegionManager.RequestNavigate("ModalRegion", nameof(CommonPreference.Views.ProxyPreferenceView), param);
			}
		}
		/// <summary>
		/// 共通処理モデルの保存処理
		/// </summary>
		/// <param name="undo"></param>
		private void _Save(Action undo)
		{
			if (InjectionModel != null)
			{
				ToolSettingModelRepository toolSettingRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
				// Both values are written on every save, so changing one toggle rewrites the other
				// with Model's current value.
				ToolSettingModel toolSettingModel = new ToolSettingModel() { IsEnableAutoUpdate = Model.IsEnableAutoUpdate, IsEnableDebugLog = Model.IsEnableDebugLog };
				try
				{
					toolSettingRepository.SaveDefault(toolSettingModel, InjectionModel.AccountId);
				}
				catch (Exception ex)
				{
					LogSingleton.Instance.Error(ex);
					MessageDialogController dialogController = new MessageDialogController(InjectionModel);
					dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
					// バインディングと一致させる
					_isUndo = true;
					// The undo runs under _isUndo so its assignment does not re-enter the handler,
					// and the rethrow reaches the handler's catch, which logs and calls
					// _CheckServiceState.
					undo.Invoke();
					_isUndo = false;
					throw;
				}
				finally
				{
				}
			}
		}
		/// <summary>
		/// ProxyPreferenceコントローラの終了処理
		/// </summary>
		private void _OnCloseProxyTextAction()
		{
			// Called through the delegate registered when the modal was opened.
			IsEnableControl.Value = true;
		}
		// IDisposable, Interface
		public void Dispose()
		{
			IsEnableAutoUpdate.Dispose();
			IsEnableDebugLog.Dispose();
			IsEnableControl.Dispose();
		}
		/// <summary>
		/// ナビゲーション履歴に残さない
		/// </summary>
		public bool PersistInHistory() => false;
	}
}
