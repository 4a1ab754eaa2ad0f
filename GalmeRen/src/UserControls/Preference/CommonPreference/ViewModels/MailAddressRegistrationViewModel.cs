/*
 * Backs a Prism screen where the user types an email address and a confirmation copy, then
 * registers the address with the server. Both text properties feed `IsEnableInputLetter`, which is
 * true only when neither field is blank. The Next command first runs the local checks in
 * `MailAddressCheckResult`, then posts the address to the registration API and copies the returned
 * nickname and the address into the shared `InjectionModel`. It then loads the account's backup
 * settings and navigates to the main menu, the old-tool inheritance view, or the backup
 * destination view. Paste detection only shows an error dialog, and `OnNavigatedTo` clears the
 * form on each visit.
 */
using System.Text.RegularExpressions;
using System.Web;
using GalmeRen.API.Const;
using GalmeRen.API.Models.EMail;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Login.Models;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.IO;
using Prism.Common;
using Unity;
using GalmeRen.Core.Models;
using Prism.Ioc;



namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels;

	internal class MailAddressRegistrationViewModel : BindableBase, IDisposable,INavigationAware
	{
		/// <summary>
		/// Shared state: the code reads the protocol and account id from it and writes the user
		/// name and mail address into it after registration.
		/// </summary>
		[Dependency]
		public CommonInjectionModel InjectionModel { get; set; }

		//モーダルレスポンス用モデル
		[Dependency]
		public ModalDelegateModel ModalDelegateModel { get; set; }

		[Dependency]
		public IRegionManager RegionManager { get; set; }

		public LoginModel LoginModel { get; set; }

		//ダイアログサービス
		[Dependency]
		public IDialogService DialogService { get; set; }

		#region View側要素

		public ReactiveCommand OnClickNextButtonCommand { get; } = new();

		public ReactiveCommand OnDetectPastedCommand { get; } = new();

		public ReactiveProperty<string> MainMailAddress { get; set; } = new();
		public ReactiveProperty<string> ValidationMailAddress { get; set; } = new();

		public ReactiveProperty<bool> IsEnableInputLetter { get; set; } = new();
		#endregion

		#region Private定数宣言

		// ReSharper disable once InconsistentNaming
		private readonly bool _isForcedOutputLog = true;

		/// <summary>
		/// Read once, when the type is first used, from the API constants.
		/// </summary>
		private static readonly int MAIL_ADDRESS_CHARACTER_LIMIT = ApiConstFactory.Const.MAIL_ADDRESS_CHARACTER_LIMIT;

		#endregion

		#region Constructor-Destructor

		public MailAddressRegistrationViewModel()
		{
			OnClickNextButtonCommand.Subscribe(_ => _OnClickNextButtonAction());
			OnDetectPastedCommand.Subscribe(_OnDetectPastedAction);
			// ReactiveProperty replays its current value on subscribe by default, so the flag is
			// computed at construction. Writing back the same value does not re-raise, because
			// unchanged values are suppressed by default.
			MainMailAddress.Subscribe(x =>
			{
				MainMailAddress.Value = x;
				IsEnableInputLetter.Value = _ValidateMailAddress(MainMailAddress.Value, ValidationMailAddress.Value);
			});
			ValidationMailAddress.Subscribe(x =>
			{
				ValidationMailAddress.Value = x;
				IsEnableInputLetter.Value = _ValidateMailAddress(MainMailAddress.Value, ValidationMailAddress.Value);
			});
		}

		private bool _ValidateMailAddress(string mainMailAddress, string validationMailAddress)
		{
			if (string.IsNullOrWhiteSpace(mainMailAddress) || string.IsNullOrWhiteSpace(validationMailAddress))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Runs only if every local check passes. Its only API call goes to the registration
		/// endpoint, with no separate existence query.
		/// </summary>
		private async void _OnClickNextButtonAction()
		{
			if (MailAddressCheckResult(MainMailAddress.Value, ValidationMailAddress.Value))
			{
				//メールアドレスが既に登録されていないかチェックして、されていなかったらここで入力したメールアドレスでcreate api
				var mailAddressRegistrationRepository = new MailAddressRegistrationRepository();
				// URL-encoded for the request, so '@' is sent as %40. The unencoded text is what
				// gets stored in `InjectionModel`.
				var requestModel = new MailAddressRegistrationRequestModel()
				{
					MailAddress = HttpUtility.UrlEncode(MainMailAddress.Value)
				};
				var response = new MailAddressRegistrationResponseModel();

				// The retry count passed is 3. If the lambda never assigns `response`, the empty
				// model created above stays in place, and its nickname is used.
				await CommonUtil.ExecuteApiWithRetryAsync(async () =>
				{
					// create apiのclientに接続して取得
					var client = mailAddressRegistrationRepository.GetClient(InjectionModel.InternetProtocol);
					response = await client.PostAsync(requestModel, InjectionModel);
				}, 3);
				InjectionModel.UserName = response.NickName;
				InjectionModel.MailAddress = MainMailAddress.Value;
				var backupSettingModelRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
				BackupSettingModel backupSettingModel = new BackupSettingModel();
				
				try
				{
					// If the file is missing or cannot be deserialized, a default file is written.
					// `backupSettingModel` then stays the freshly constructed instance, and that
					// instance's `IsInitialized` decides the route. Any other exception is logged
					// and rethrown.
					try
					{
						backupSettingModel =
							backupSettingModelRepository.LoadDefault(InjectionModel.AccountId);
					}
					catch (FileNotExistException fileNotExistException)
					{
						//ファイルが無い時に初期化する
						LogSingleton.Instance.Error(fileNotExistException);
						backupSettingModelRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
					}
					catch (MessagePackSerializationException messagePackSerializationException)
					{
						//ファイルがあってもデシリアライズできずに止まった時は初期化する
						LogSingleton.Instance.Error(messagePackSerializationException);
						backupSettingModelRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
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

				if (backupSettingModel.IsInitialized)
				{
					RegionManager.RequestNavigate("ContentRegion",
						"MainMenuView");
				}
				else
				{
					//1.1.2以前に使用したかどうか
					var OLD_TOOL_SAVE_PATH = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH,
						OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);
					if (Directory.Exists(OLD_TOOL_SAVE_PATH))
					{
						RegionManager.RequestNavigate("ContentRegion", "OldToolInheritPreferenceView");
					}
					else
					{
						//初期設定時かどうかのフラグをナビゲーションパラメータに設定
						var navigationParameters = new NavigationParameters();
						// Lets the backup destination view know it was reached during first-time
						// setup rather than from preferences.
						navigationParameters.Add("IsInitialSetting", true);

						RegionManager.RequestNavigate("ContentRegion",
							"BackupDestinationPreferenceView", navigationParameters);
					}
				}
			}
		}

		/// <summary>
		/// Runs the checks in a fixed order, and the first failure shows its dialog and returns
		/// false. The order matters: the regex checks guarantee a non-empty string containing '@'
		/// before the code indexes characters and splits on '@'.
		/// </summary>
		private bool MailAddressCheckResult(string MailAddress, string ValidationMailAddress)
		{
			var mailAddress = MailAddress;
			var validationMailAddress = ValidationMailAddress;
			var messageDialogController = new MessageDialogController(InjectionModel);

			//メールアドレスとメールアドレス確認のテキストが同じか確認するチェック
			//メールアドレスがサーバー側の設定文字数以内かチェック
			if (mailAddress.Length > MAIL_ADDRESS_CHARACTER_LIMIT)
			{
				messageDialogController.ShowDialogAndWriteLog(DialogService,
					MessagesForUsers.E_PROA0190_090002__ログイン失敗__端末認証失敗_メールアドレス文字数超過);
				return false;
			}
			else if (!Regex.IsMatch(mailAddress, @"[^\s]+@[^\s]+"))
			{
				//メールアドレスチェック要件①_ ＠の前後に空欄があるかないか
				messageDialogController.ShowDialogAndWriteLog(DialogService,
					MessagesForUsers.E_PROA0190_090003__ログイン失敗__端末認証失敗_メールアドレス形式の不一致);
				return false;
			}
			else if (!Regex.IsMatch(mailAddress, @"[a-zA-Z0-9!#$%&'*+/=?^_`{|}~.-]+@[a-zA-Z0-9-]+[.]+[a-z]"))
			{
				//メールアドレスチェック要件②_メールルールに合っているか
				messageDialogController.ShowDialogAndWriteLog(DialogService,
					MessagesForUsers.E_PROA0190_090003__ログイン失敗__端末認証失敗_メールアドレス形式の不一致);
				return false;
			}
			else if (mailAddress[0].ToString() == "." || mailAddress[mailAddress.Length - 1].ToString() == "." ||
					 mailAddress[0].ToString() == "-" || mailAddress[mailAddress.Length - 1].ToString() == "-")
			{
				//メールアドレスチェック要件③（正規表現使わない）_第一引数はピリオドで始まっていない、最後がピリオドで終わっていないか
				messageDialogController.ShowDialogAndWriteLog(DialogService,
					MessagesForUsers.E_PROA0190_090003__ログイン失敗__端末認証失敗_メールアドレス形式の不一致);
				return false;
			}
			else
			{
				var firstArgument = mailAddress.Split("@")[0];
				var secondArgument = mailAddress.Split("@")[1];

				// Rejects "a@x..com", since ".." is found at index 1. A domain starting with '.'
				// is caught by the second test, because its index is 0 and not greater than 0.
				if (secondArgument.IndexOf("..") > 0 || secondArgument.IndexOf(".") == 0)
				{
					//メールアドレスチェック要件④_@の第二引数で「..」と「.」で始まっているかチェック
					messageDialogController.ShowDialogAndWriteLog(DialogService,
						MessagesForUsers.E_PROA0190_090003__ログイン失敗__端末認証失敗_メールアドレス形式の不一致);
					return false;
				}
				else if (!Regex.IsMatch(secondArgument, @"[a-zA-Z]"))
				{
					messageDialogController.ShowDialogAndWriteLog(DialogService,
						MessagesForUsers.E_PROA0190_090003__ログイン失敗__端末認証失敗_メールアドレス形式の不一致);
					return false;
				}
				else if (mailAddress != validationMailAddress)
				{
					// Exact, case-sensitive comparison. It runs after the format checks, so the
					// mismatch message appears only for addresses that are otherwise well formed.
					messageDialogController.ShowDialogAndWriteLog(DialogService,
						MessagesForUsers.E_PROA0190_090005__ログイン失敗__端末認証失敗_メールアドレスの不一致);
					return false;
				}
				else
				{
					// Loads the stored login settings under an empty key. A missing or unreadable
					// file is replaced with defaults, and the comparison then runs against a fresh
					// model.
					var cipheredLoginSettingModelRepository =
						SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
					var cipheredLoginSettingModel = new CipheredLoginSettingModel();
					
					try
					{
						try
						{
							cipheredLoginSettingModel.Copy(cipheredLoginSettingModelRepository.LoadDefault(""));
						}
						catch (FileNotExistException fileNotExistException)
						{
							LogSingleton.Instance.Error(fileNotExistException);
							cipheredLoginSettingModelRepository.SaveDefault(new CipheredLoginSettingModel(), "");
						}
						catch (MessagePackSerializationException messagePackSerializationException)
						{
							LogSingleton.Instance.Error(messagePackSerializationException);
							cipheredLoginSettingModelRepository.SaveDefault(new CipheredLoginSettingModel(), "");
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
					//ここでcipheredLoginSettingModel.UncipheredLoginId と入力したメールアドレスが同じかチェック
					if (cipheredLoginSettingModel.UncipheredLoginId == mailAddress)
					{
						// Blocks re-registering the address already stored as the login id. The
						// match is exact, so a difference in letter case passes.
						messageDialogController.ShowDialogAndWriteLog(DialogService,
							MessagesForUsers.E_PROA0190_090001__ログイン失敗__メールアドレス登録失敗_メールアドレス登録済);
						return false;
					}

					return true;
				}
			}
		}

		#endregion

		/// <summary>
		/// Only shows the paste-not-allowed dialog. It does not clear or change either field.
		/// </summary>
		private void _OnDetectPastedAction()
		{
			var messageDialogController = new MessageDialogController(InjectionModel);
			messageDialogController.ShowDialogAndWriteLog(DialogService,
				MessagesForUsers.E_PROA0190_090004__ログイン失敗__確認用のメールアドレスのコピペ不可);
		}

		#region インターフェース実装

		/// <summary>
		/// Disposing the commands and properties also ends the subscriptions made in the
		/// constructor.
		/// </summary>
		public void Dispose()
		{
			OnClickNextButtonCommand.Dispose();
			OnDetectPastedCommand.Dispose();
			IsEnableInputLetter.Dispose();
			MainMailAddress.Dispose();
			ValidationMailAddress.Dispose();
		}

		/// <summary>
		/// Returning true makes Prism reuse this instance on every navigation to the view.
		/// </summary>
		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		public void OnNavigatedTo(NavigationContext navigationContext)
		{
				// Runs on every arrival at the view. Setting the fields to empty re-triggers their
				// subscriptions, which recompute the flag as false.
				IsEnableInputLetter.Value = false;
				MainMailAddress.Value = string.Empty;
				ValidationMailAddress.Value = string.Empty;
		}

		#endregion
	}
