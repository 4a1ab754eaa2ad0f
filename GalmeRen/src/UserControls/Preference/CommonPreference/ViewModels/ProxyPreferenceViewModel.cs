/*
 * Backs the proxy settings screen. On navigation it loads the ciphered connection settings and
 * fills the reactive properties from their unciphered proxy values. On save it writes the values
 * back through the cipher setters. Constructor subscriptions mirror each reactive property into a
 * ProxyPreferenceModel and derive whether the manual fields are enabled. A save is written only
 * when no backup source reports an auto backup status other than None, or when there is no account
 * id, or when the service is unavailable. The IsModalRegion navigation parameter decides whether
 * leaving closes the modal with false or navigates ContentRegion to LoginView.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.CommonPreference.Models;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using Grpc.Core;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;

#endregion

namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels;

public class ProxyPreferenceViewModel : BindableBase, IDisposable, INavigationAware
{
    /// <summary>
    /// Unity fills these properties after construction, so they cannot be used in the constructor.
    /// They are used only from the navigation and command handlers.
    /// </summary>
    [Dependency]
    public IRegionManager RegionManager { get; set; } = default!;

    [Dependency]
    public DialogService DialogService { get; set; } = default!;

    [Dependency]
    public CommonInjectionModel InjectionModel { get; set; } = default!;

    [Dependency]
    public ModalDelegateModel ModalDelegateModel { get; set; } = default!;

    private ProxyPreferenceModel _model = new();

    private bool _isForcedOutputLog = true;

    /// <summary>
    /// When this is true, leaving the screen invokes ModalDelegate, and saving first checks that
    /// the service is running. When it is false, leaving navigates to LoginView.
    /// </summary>
    private bool _isModalRegion;

    public ReactiveProperty<ProxyUseType> ProxyUseType { get; set; } = new();

    public ReactiveProperty<string> Address { get; set; } = new();

    public ReactiveProperty<string> Port { get; set; } = new();

    public ReactiveProperty<string> UserName { get; set; } = new();

    public ReactiveProperty<string> Password { get; set; } = new();

    /// <summary>
    /// True only while ProxyUseType is ManuallyInput, because the ProxyUseType subscription keeps
    /// it in step.
    /// </summary>
    public ReactiveProperty<bool> IsEnableProxySetting { get; set; } = new();

    public ReactiveCommand OnClickSaveButtonCommand { get; } = new();

    public ReactiveCommand OnClickBackButtonCommand { get; } = new();

    public ProxyPreferenceViewModel()
    {
        // In its default mode, ReactiveProperty replays its current value on Subscribe, so _model
        // and IsEnableProxySetting are set at construction and again on every later change.
        ProxyUseType.Subscribe(x =>
        {
            _model.ProxyUseType = x;

            IsEnableProxySetting.Value = x == API.Const.ProxyUseType.ManuallyInput;
        });
        Address.Subscribe(x => _model.Address = x);
        Port.Subscribe(x => _model.Port = x);
        UserName.Subscribe(x => _model.UserName = x);
        Password.Subscribe(x => _model.Password = x);

        OnClickSaveButtonCommand.Subscribe(_ => _OnClickSaveButtonCommand());
        OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonCommand());
    }

    void INavigationAware.OnNavigatedTo(NavigationContext navigationContext)
    {
        // A missing or non-bool parameter makes the as-cast yield null, so the screen is treated
        // as non-modal.
        _isModalRegion = (navigationContext.Parameters["IsModalRegion"] as bool?) ?? false;
        _isForcedOutputLog = !_isModalRegion;

        CipheredConnectSettingModelRepository settingRepository =
            SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

        CipheredConnectSettingModel settingModel = new();

        MessageDialogController dialogController = new(InjectionModel);

        try
        {
            // If the file is missing or cannot be deserialized, the error is logged, a dialog is
            // shown and a fresh default file is written. The screen then shows the empty
            // settingModel's values. Any other exception reaches the outer catch, which logs it
            // and rethrows.
            try
            {
                settingModel.Copy(settingRepository.LoadDefault());
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);

                dialogController.ShowDialogAndWriteLog(this.DialogService,
                    MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);

                settingRepository.SaveDefault(new CipheredConnectSettingModel());
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);

                dialogController.ShowDialogAndWriteLog(this.DialogService,
                    MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);

                settingRepository.SaveDefault(new CipheredConnectSettingModel());
            }
            catch (Exception)
            {
                throw;
            }

            // Each assignment fires the constructor subscriptions, which also update _model and
            // IsEnableProxySetting.
            ProxyUseType.Value = settingModel.ProxyUseType;
            Address.Value = settingModel.UncipheredProxyAddress;
            UserName.Value = settingModel.UncipheredProxyUserName;
            Password.Value = settingModel.UncipheredProxyPassword;
            // A null ProxyPort becomes empty text, and 8080 becomes "8080".
            Port.Value = settingModel.ProxyPort.ToString();
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            throw;
        }
    }

    /// <summary>
    /// Runs these steps in order: the service check when modal, port validation, the auto backup
    /// check, and then the load, merge and save of the connection settings. Any step can stop the
    /// save and show a dialog.
    /// </summary>
    private async void _OnClickSaveButtonCommand()
    {
        //フローティングウインドウ経由の場合は実行中のサービスの存在チェック
        if (_isModalRegion && !AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
        {
            ModalDelegateModel.ModalDelegate.Invoke(false);

            return;
        }

        // The port is validated only for manual input. For other types, the port text is still
        // stored through int.TryParse.
        if (ProxyUseType.Value == API.Const.ProxyUseType.ManuallyInput && !_ValidatePort())
        {
            return;
        }

        MessageDialogController messageDialogController = new(InjectionModel);

        try
        {
            BackupSettingModelRepository backupSettingRepository =
                SettingFileRepositoryFactory.CreateBackupSettingModelRepository();

            BackupSettingModel backupSettingModel = new();

            // If the backup settings cannot be loaded, the error is logged and the check goes on
            // with the empty model. If that model has no sources, the results array is empty, All
            // returns true and the save goes ahead.
            try
            {
                backupSettingModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);

                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            }
            catch (MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);

                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            bool isNotExecAutoBackup = false;

            if (!string.IsNullOrWhiteSpace(InjectionModel.AccountId))
            {
                try
                {
                    // All status queries start before any is awaited. If a task faults, awaiting
                    // WhenAll rethrows its exception, so a faulted RPC lands in the catch below.
                    List<Task<EachAutoBackupStatusCode>> tasks = [];

                    foreach (BackupSourceModel backupSource in backupSettingModel.BackupSourceList)
                    {
                        tasks.Add(backupSource.GetAutoBackupStatusCode());
                    }

                    EachAutoBackupStatusCode[] results = await Task.WhenAll(tasks);

                    // Saving is allowed only when every source reports None.
                    isNotExecAutoBackup = results.All(x => x == EachAutoBackupStatusCode.None);
                }
                catch (RpcException ex)
                {
                    LogSingleton.Instance.Error(ex);

                    // Unavailable is treated as the service not running, so no auto backup can be
                    // in progress and the save continues. Any other RPC status shows a dialog and
                    // ends the save.
                    if (ex.StatusCode != StatusCode.Unavailable)
                    {
                        MessageDialogController dialogController = new(InjectionModel);

                        dialogController.ShowDialogAndWriteLog
                            (DialogService, MessagesForUsers.E_COMMON_090043__共通__サービスが停止している為設定変更できない);

                        return;
                    }

                    isNotExecAutoBackup = true;
                }
            }
            else
            {
                // Without an account id, no backup sources are checked and the save goes ahead.
                isNotExecAutoBackup = true;
            }

            if (isNotExecAutoBackup)
            {
                CipheredAccountConnectSettingModel accountConnectSettingModel = new();

                CipheredConnectSettingModelRepository connectSettingRepository =
                    SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

                CipheredConnectSettingModel connectSetting = new();

                try
                {
                    // This uses the same load fallback as OnNavigatedTo, except that no dialog is
                    // shown. The screen's values are then merged into whatever was loaded.
                    try
                    {
                        connectSetting.Copy(connectSettingRepository.LoadDefault());
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);

                        connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);

                        connectSettingRepository.SaveDefault(new CipheredConnectSettingModel());
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    // Only non-null values overwrite the loaded settings, so a null field keeps
                    // its stored value.
                    connectSetting.ProxyUseType = ProxyUseType.Value;

                    if (Port.Value != null)
                    {
                        // The port is stored as a number. For example, "8080" becomes 8080, while
                        // "" or "abc" becomes null.
                        connectSetting.ProxyPort = int.TryParse(Port.Value, out int wk) ? wk : null;
                    }

                    if (Address.Value != null)
                    {
                        connectSetting.SetProxyAddressWithCipher(Address.Value);
                    }

                    if (UserName.Value != null)
                    {
                        connectSetting.SetProxyUserNameWithCipher(UserName.Value);
                    }

                    if (Password.Value != null)
                    {
                        connectSetting.SetProxyPasswordWithCipher(Password.Value);
                    }

                    // If the write fails, the error is logged and a dialog is shown, and the
                    // method returns while the user stays on the screen.
                    try
                    {
                        connectSettingRepository.SaveDefault(connectSetting);
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);

                        MessageDialogController controller = new(InjectionModel);

                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);

                        return;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // After a successful save, the screen is left the same way the back button leaves
                // it.
                if (_isModalRegion)
                {
                    ModalDelegateModel.ModalDelegate.Invoke(false);
                }
                else
                {
                    RegionManager.RequestNavigate
                        ("ContentRegion", "LoginView");
                }
            }
            else
            {
                // An auto backup is running, so nothing is written and the screen stays open.
                messageDialogController.ShowDialogAndWriteLog
                    (DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
            }
        }
        catch (Exception ex)
        {
            // Any other exception, including a rethrown load error, is logged and shows the
            // E_COMMON_090004 message.
            LogSingleton.Instance.Error(ex);

            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
        }
    }

    //ポート番号の検査
    private bool _ValidatePort()
    {
        // The checks run in order, and All stops at the first failure, so at most one dialog is
        // shown. For example, "80a" fails the non-digit check. "70000" passes that check but fails
        // the ushort range check, because the maximum is 65535. "" also fails the range check, and
        // "8080" passes both.
        return new[]
            {
                (new Func<string, bool>(port => Regex.IsMatch(port, @"\D")), MessagesForUsers.W_PROF0410_090001__ネットワークのプロキシ設定__ポート番号の不正__半角数字のみ)
                ,
                (new Func<string, bool>(port => !ushort.TryParse(port, out ushort _)),
                    MessagesForUsers.W_PROF0410_090002__ネットワークのプロキシ設定__ポート番号の不正__指定の範囲内のみ)
            }
            .All(x =>
            {
                if (x.Item1(Port.Value!))
                {
                    MessageDialogController d = new(InjectionModel);

                    d.ShowDialogAndWriteLog(DialogService, x.Item2);

                    return false;
                }

                return true;
            });
    }

    private void _OnClickBackButtonCommand()
    {
        // A modal screen reports false to its host. Otherwise ContentRegion goes back to
        // LoginView.
        if (_isModalRegion)
        {
            ModalDelegateModel.ModalDelegate.Invoke(false);
        }
        else
        {
            RegionManager.RequestNavigate("ContentRegion", "LoginView");
        }
    }

    /// <summary>
    /// Disposing the properties and commands ends the subscriptions made in the constructor.
    /// </summary>
    public void Dispose()
    {
        ProxyUseType.Dispose();
        Address.Dispose();
        Port.Dispose();
        UserName.Dispose();
        Password.Dispose();
        IsEnableProxySetting.Dispose();

        OnClickSaveButtonCommand.Dispose();
        OnClickBackButtonCommand.Dispose();
    }

    /// <summary>
    /// Returning true makes Prism reuse this instance for every navigation to the view, so
    /// OnNavigatedTo reloads the settings each time.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }
}
