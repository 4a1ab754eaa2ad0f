/*
 * Backs the difference comparison settings modal. On navigation it reads the account's default
 * backup setting into three reactive properties, which the user then edits. The completed command
 * writes those properties back, but only when no backup source has an auto-backup under way. Both
 * load paths replace a missing or unreadable setting file with a fresh default. The _isLoading
 * flag links loading to the toggle handler, so values filled in from the file skip the
 * confirmation dialog. The modal is closed through ModalDelegateModel.
 */
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.Preference.Models;
using GalmeRen.Utils.Extensions;
using GalmeRen.Utils.Helpers;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.Preference.Modal.ViewModels;

public class DifferenceComparisonViewModel : BindableBase, IDisposable, INavigationAware
{
    /// <summary>
    /// Unity fills these [Dependency] properties after the constructor has run, so they are only
    /// read from handlers that fire later.
    /// </summary>
    [Dependency]
    public CommonInjectionModel? InjectionModel { get; set; }
    
    [Dependency]
    public ModalDelegateModel? ModalDelegateModel { get; set; }
    
    [Dependency]
    public IDialogService? DialogService { get; set; }

    [Dependency]
    public IRegionManager? RegionManager { get; set; }
    
    public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

    public ReactiveCommand OnClickCompletedButtonCommand { get; } = new ReactiveCommand();

    /// <summary>
    /// Bound to the view; each change runs _UpdateIsEnableCompareBackup, which may set it back to
    /// false.
    /// </summary>
    public ReactiveProperty<bool> IsEnableCompareBackup { get; set; } = new ReactiveProperty<bool>();

    public ReactiveProperty<bool> IsEnableCompareDeleteOnBackup { get; set; } = new ReactiveProperty<bool>();

    /// <summary>
    /// Has no subscription; its value is read directly when the setting is saved.
    /// </summary>
    public ReactiveProperty<DiffDeleteTimingMode> DiffDeleteTiming { get; set; } = new ReactiveProperty<DiffDeleteTimingMode>();

    /// <summary>
    /// True only while OnNavigatedTo copies stored values into the properties, so the toggle
    /// handler skips its confirmation for them.
    /// </summary>
    private bool _isLoading { get;  set; } = false;

    private BackupPreferenceModel _model = new BackupPreferenceModel();

    public DifferenceComparisonViewModel()
    {
        // ReactiveProperty raises its current value on subscribe by default, so each handler runs
        // once here with false, which needs no injected service.
        IsEnableCompareBackup.Subscribe(x => _UpdateIsEnableCompareBackup(x));
        IsEnableCompareDeleteOnBackup.Subscribe(x => _UpdateIsEnableCompareDeleteOnBackup(x));
        
        OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
        OnClickCompletedButtonCommand.Subscribe(_ => _OnClickCompletedButtonAction());
    }

    /// <summary>
    /// Only a user change to true asks for confirmation. Any answer other than Yes sets the
    /// property back to false, which re-enters this handler and stores false in _model; the outer
    /// call then returns without storing true.
    /// </summary>
    private void _UpdateIsEnableCompareBackup(bool value)
    {
        if (_isLoading == false)
        {
            if (value)
            {
                var controller = new MessageDialogController(InjectionModel);
                var result = controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_LVPROF0110_090001__差分比較設定__差分比較アップロードをするからしないに切り替え);
                
                if (result != ButtonResult.Yes)
                {
                    IsEnableCompareBackup.Value = false;
                    return;
                }
            }
        }
        
        _model.IsEnableCompareBackup = value;
    }

    private void _UpdateIsEnableCompareDeleteOnBackup(bool value)
    {
        _model.IsEnableCompareDeleteOnBackup = value;
    }
    
    /// <summary>
    /// Back closes the modal without saving anything.
    /// </summary>
    private void _OnClickBackButtonAction()
    {
        ModalDelegateModel!.ModalDelegate(false);
    }
    
    /// <summary>
    /// This is async void, so every failure after the service check is caught here: it is logged, a
    /// file-error dialog is shown, and the modal stays open.
    /// </summary>
    private async void _OnClickCompletedButtonAction()
    {
        // If the app service is not running, the modal closes and nothing is saved.
        if (AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager) == false)
        {
            ModalDelegateModel!.ModalDelegate(false);
            return;
        }

        MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);

        try
        {
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSetting = new BackupSettingModel();
            try
            {
                // A missing or MessagePack-unreadable file is logged and replaced with a default
                // one. The save below then builds on the fresh BackupSettingModel created above.
                backupSetting.Copy(backupSettingRepository.LoadDefault(InjectionModel!.AccountId));
            }
            catch (FileNotExistException e)
            {
                LogSingleton.Instance.Error(e);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            }
            catch (MessagePackSerializationException e)
            {
                LogSingleton.Instance.Error(e);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            }
            catch (Exception)
            {
                throw;
            }

            // Every source's status is fetched concurrently. Task.WhenAll faults if any fetch
            // throws, which lands in the outer catch.
            List<Task<EachAutoBackupStatusCode>> tasks = new List<Task<EachAutoBackupStatusCode>>();

            foreach (BackupSourceModel backupSource in backupSetting.BackupSourceList)
            {
                tasks.Add(backupSource.GetAutoBackupStatusCode());
            }
            
            var results = await Task.WhenAll(tasks);
            // All is true for an empty source list, so an account with no sources always saves.
            var isAllInitial = results.All(x => x == EachAutoBackupStatusCode.None);
            
            if (isAllInitial)
            {
                backupSetting.IsEnableDiffCompareUpload = IsEnableCompareBackup.Value;
                backupSetting.IsEnableDiffCompareDelete = IsEnableCompareDeleteOnBackup.Value;
                backupSetting.DiffDeleteTiming = DiffDeleteTiming.Value;
                
                // Only the three diff-comparison fields change; every other setting keeps its
                // loaded value.
                backupSettingRepository.SaveDefault(backupSetting, InjectionModel.AccountId);    
            }
            else
            {
                // If any source reports a status other than None, nothing is saved and an error
                // dialog is shown, but the modal still closes below.
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
            }

            ModalDelegateModel!.ModalDelegate(false);
        }
        catch (Exception e)
        {
            LogSingleton.Instance.Error(e);
            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
        }
    }

    /// <summary>
    /// Disposing the commands and properties ends the subscriptions made in the constructor.
    /// </summary>
    public void Dispose()
    {
        OnClickBackButtonCommand.Dispose();
        OnClickCompletedButtonCommand.Dispose();
        DiffDeleteTiming.Dispose();
        IsEnableCompareBackup.Dispose();
        IsEnableCompareDeleteOnBackup.Dispose();
    }

    /// <summary>
    /// Without an injected InjectionModel nothing is loaded, and the properties keep their current
    /// values.
    /// </summary>
    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        if (InjectionModel != null)
        {
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSetting = new BackupSettingModel();
            var messageDialogController = new MessageDialogController(InjectionModel);

            try
            {
                try
                {
                    // Unlike the save path, a missing or unreadable file here also shows a
                    // file-error dialog before the default is written. Any other exception is
                    // logged and rethrown to the navigation caller.
                    backupSetting.Copy(backupSettingRepository.LoadDefault(InjectionModel!.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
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

            _isLoading = true;
            IsEnableCompareBackup.Value = backupSetting.IsEnableDiffCompareUpload;
            IsEnableCompareDeleteOnBackup.Value = backupSetting.IsEnableDiffCompareDelete;
            DiffDeleteTiming.Value = backupSetting.DiffDeleteTiming;
            _isLoading = false;
        }
    }

    /// <summary>
    /// Always true, so Prism reuses this instance and OnNavigatedTo reloads the stored values on
    /// every navigation.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        
    }
}
