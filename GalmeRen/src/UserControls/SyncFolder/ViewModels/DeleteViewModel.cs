/*
 * Shows the delete screen for one sync folder inside the "SyncFolderRegion" navigation region.
 * Navigation supplies the folder's object id, the screen it came from and a shared
 * CancellationTokenSource. With these the view model loads the connection setting and the folder's
 * detail to display its name and capacity. Back, and a failed detail load, return to
 * ShowDetailView when that was the previous screen; otherwise they close the dialog through
 * CloseDialogEvent. Deleting runs through ExclusiveFuncController, then asks the folder list to
 * reload the parent folder and closes the dialog.
 */
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.FolderList.ViewModels;
using GalmeRen.UserControls.SyncFolder.Events;
using GalmeRen.UserControls.SyncFolder.Models;
using MessagePack;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Unity;
using GalmeRen.ViewModels;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class DeleteViewModel : BindableBase, INavigationAware, IDisposable
    {
        private readonly MessageDialogController messageDialogController;
        /// <summary>
        /// Not created here: OnNavigatedTo takes it from the "Cts" parameter and hands it back
        /// unchanged when navigating to ShowDetailView; this class never cancels or disposes it.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Captured on the thread that constructs the view model, so Delete publishes the reload
        /// event on that dispatcher.
        /// </summary>
        private readonly Dispatcher dispatcher;
        private readonly IEventAggregator eventAggregator;
        private readonly MainWindowViewModel dataContext;

        // DI対象
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickDeleteButtonCommand { get; } = new ReactiveCommand();

        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private readonly SyncFolderModel syncFolderModel = new SyncFolderModel();
        private CipheredConnectSettingModel connectSetting;
        private string objectId = "";
        /// <summary>
        /// Decides where Back and a failed detail load go: ShowDetail returns to ShowDetailView,
        /// and any other value closes the dialog.
        /// </summary>
        private GalmeRen.Const.SyncFolderMenu previousScreen;
        public string FolderName
        {
            get => folderName;
            set => SetProperty(ref folderName, value);
        }
        private string folderName = "";
        public string LimitCapacity
        {
            get => limitCapacity;
            set => SetProperty(ref limitCapacity, value);
        }
        private string limitCapacity = "";
        private readonly FolderModel folderModel;
        /// <summary>
        /// Built in OnNavigatedTo from the folder's parent and published after a successful delete
        /// so the folder list refreshes that parent.
        /// </summary>
        private ReloadParam reloadParam = null;

        public DeleteViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            this.eventAggregator = eventAggregator;
            dispatcher = Dispatcher.CurrentDispatcher;
            
            messageDialogController = new MessageDialogController(dataContext.InjectionModel);
            folderModel = FolderModel.GetInstance(this.eventAggregator, dataContext.InjectionModel, dialogService);
            OnClickBackButtonCommand.Subscribe(_ => OnClickBackButtonAction()).AddTo(disposables);
            OnClickDeleteButtonCommand.Subscribe(_ => OnClickDeleteButtonAction()).AddTo(disposables);
        }
        /// <summary>
        /// Started from OnNavigatedTo without awaiting; every path sets IsVisibleProgress back to
        /// false. Settings errors other than a missing or undeserialisable file are logged and
        /// rethrown.
        /// </summary>
        private async void GetSyncFolderInfo()
        {
            IsVisibleProgress.Value = true;
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    // A missing or undeserialisable settings file is logged and replaced by the
                    // empty setting as the new default, and the detail request still runs.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    syncFolderModel.ConnectSetting = connectSetting;
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }catch (Exception)
                {
                    IsVisibleProgress.Value = false;
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                IsVisibleProgress.Value = false;
                throw;
            }

            try
            {
                // Any failure of the detail request leaves this screen, passing the same object
                // id, this screen as previous and the same token source back to ShowDetailView.
                await syncFolderModel.GetDetailAsync(objectId, cts.Token);
            }
            catch (Exception)
            {
                IsVisibleProgress.Value = false;

                if (previousScreen == Const.SyncFolderMenu.ShowDetail)
                {
                    var parameters = new NavigationParameters
                    {
                        { "ObjectId", objectId },
                        { "PreviousScreen", GalmeRen.Const.SyncFolderMenu.Delete },
                        { "Cts", cts }
                    };

                    RegionManager.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);
                    return;
                }
                eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
                return;
            }

            FolderName = syncFolderModel.FolderName;

            if (syncFolderModel.LimitCapacity == SyncFolderCapacitySetting.NotSet)
            {
                LimitCapacity = "設定なし";
            }
            else
            {
                LimitCapacity = "設定あり" + "\u3000" + syncFolderModel.UsedCapacity + "MB";
            }

            IsVisibleProgress.Value = false;
        }
        private void OnClickBackButtonAction()
        {
            if (previousScreen == Const.SyncFolderMenu.ShowDetail)
            {
                var parameters = new NavigationParameters
                    {
                        { "ObjectId", objectId },
                        { "PreviousScreen", GalmeRen.Const.SyncFolderMenu.Delete },
                        { "Cts", cts }
                    };

                RegionManager.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);
            }
            else
            {
                eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
            }
        }
        /// <summary>
        /// If TryExecute returns an error message, it is shown and logged and the progress is
        /// hidden. Otherwise Delete either closes the dialog or hides the progress itself.
        /// </summary>
        private void OnClickDeleteButtonAction()
        {
            IsVisibleProgress.Value = true;
            var exclusiveTask = ExclusiveFuncController.Instance.TryExecute(Core.Commanders.ExecutingServiceState.NowContractorSyncSetting, cts.Token, (ct) => Delete(ct));
            var errorMessage = exclusiveTask.GetMessage();
            if (errorMessage.HasValue)
            {
                messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, errorMessage.Value, null);
                IsVisibleProgress.Value = false;
            }
        }
        /// <summary>
        /// On success the reload is published through the captured dispatcher and the dialog
        /// closes; on any exception the progress is hidden and the screen stays open with no reload
        /// or close.
        /// </summary>
        private void Delete(CancellationToken ct)
        {
            try
            {
                syncFolderModel.Delete(objectId, ct);
                dispatcher.Invoke(() => { eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(reloadParam); });
            }catch (Exception)
            {
                IsVisibleProgress.Value = false;
                return;
            }
            eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
        }

        /// <summary>
        /// Releases only the command subscriptions; the token source belongs to whoever passed it
        /// in.
        /// </summary>
        public void Dispose()
        {
            disposables.Dispose();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // "PreviousScreen" is cast directly, so it must be present as a SyncFolderMenu value.
            objectId = navigationContext.Parameters["ObjectId"] as string;
            previousScreen = (Const.SyncFolderMenu)navigationContext.Parameters["PreviousScreen"];
            cts = (CancellationTokenSource)navigationContext.Parameters["Cts"];

            // The null-conditional chain gives null parent ids when the item or its parent is
            // null; reloadParam receives the parent's object id in both id arguments.
            var currentUserFolder = FolderModel.ObjectIdTreeItems[objectId];
            reloadParam = new ReloadParam(folderModel, currentUserFolder?.Parent?.ObjectId , currentUserFolder?.Parent?.ObjectId);
            reloadParam.reloadSyncOwnerMemberFolder = true;

            GetSyncFolderInfo();
        }

        /// <summary>
        /// Always true, so Prism reuses this instance when the view is navigated to again, and
        /// OnNavigatedTo reloads it with the new parameters.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }


    }
}
