/*
 * Backs the confirmation step of editing a sync folder's settings. OnNavigatedTo fills the shown
 * name, capacity text, member list and message from a SyncFolderModel passed as a navigation
 * parameter, and also takes the object id, the origin screen and a shared CancellationTokenSource.
 * The edit button loads the default connection settings into that model, then runs Edit through
 * ExclusiveFuncController under the NowContractorSyncSetting state with the shared token. After a
 * successful edit, Edit renames the folder in FolderModel and then either opens the detail view or
 * publishes CloseDialogEvent, while specific conflicts send the user back to SettingChangeView.
 */
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Reactive.Disposables;
using Prism.Events;
using GalmeRen.ViewModels;
using GalmeRen.Controllers.MessageDialog;
using System.Windows;
using System.Windows.Threading;
using GalmeRen.Core.Const;
using Unity;
using GalmeRen.UserControls.SyncFolder.Models;
using Reactive.Bindings;
using Prism.Services.Dialogs;
using System.Threading;
using GalmeRen.UserControls.SyncFolder.Events;
using Reactive.Bindings.Extensions;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Core.Commanders;
using GalmeRen.Exceptions;
using GalmeRen.Const;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Models;
using MessagePack;
using GalmeRen.Core.Utils;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    /// <summary>
    /// 設定変更確認画面用の ViewModel
    /// </summary>
    public class SettingChangeConfirmViewModel : BindableBase, INavigationAware, IDisposable, IRegionMemberLifetime
    {
        /// <summary>
        /// Holds the two command subscriptions made in the constructor so Dispose can release them
        /// together.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private readonly IEventAggregator eventAggregator;
        private readonly MainWindowViewModel dataContext;
        private readonly MessageDialogController messageDialogController;
        /// <summary>
        /// Captured from the constructing thread so that Edit can run navigation and the folder
        /// rename on that thread through Invoke, whichever thread runs the Edit callback.
        /// </summary>
        private readonly Dispatcher? dispatcher;
        /// <summary>
        /// Received in OnNavigatedTo and passed on unchanged to the next screen, so one token spans
        /// the whole settings flow; its Token is what the exclusive edit runs with.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// This placeholder is replaced in OnNavigatedTo by the model from the navigation
        /// parameters.
        /// </summary>
        private SyncFolderModel syncFolderModel = new SyncFolderModel();
        /// <summary>
        /// Decides where a successful edit leads: ShowDetail opens the detail view, and any other
        /// value closes the dialog.
        /// </summary>
        private SyncFolderMenu previousScreen;
        private readonly FolderModel folderModel;
        private string objectId = "";
        private string folderName = "";
        private string limitCapacity = "";
        private ReadOnlyReactiveCollection<MemberViewModel>? memberList;
        private string message = "";

        [Dependency]
        public IRegionManager? RegionManager { get; set; }

        public ReactiveProperty<bool> IsVisibleProgress { get; }
        public ReactiveCommand OnClickBackButtonCommand { get; }
        public ReactiveCommand OnClickEditFolderButtonCommand { get; }

        /// <summary>
        /// Returning false lets Prism remove this view from its region once it is navigated away
        /// from, so each visit gets a fresh view model.
        /// </summary>
        public bool KeepAlive => false;

        public string FolderName
        {
            get { return folderName; }
            set { this.SetProperty(ref folderName, value); }
        }
        public string LimitCapacity
        {
            get { return limitCapacity; }
            set { this.SetProperty(ref limitCapacity, value); }
        }
        public ReadOnlyReactiveCollection<MemberViewModel>? MemberList
        {
            get { return memberList; }
            set { this.SetProperty(ref memberList, value); }
        }
        public string Message
        {
            get { return message; }
            set { this.SetProperty(ref message, value); }
        }

        public SettingChangeConfirmViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            // Requires the main window's DataContext to be a MainWindowViewModel, because its
            // InjectionModel and DialogService are used below.
            this.dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            this.eventAggregator = eventAggregator;
            this.dispatcher = Dispatcher.CurrentDispatcher;
            this.messageDialogController = new MessageDialogController(this.dataContext.InjectionModel);
            this.IsVisibleProgress = new ReactiveProperty<bool>();
            this.OnClickBackButtonCommand = new ReactiveCommand();
            this.OnClickEditFolderButtonCommand = new ReactiveCommand();
            this.folderModel = FolderModel.GetInstance(this.eventAggregator, this.dataContext.InjectionModel, dialogService);

            // Subscriptions go into disposables so that Dispose detaches both handlers.
            this.OnClickBackButtonCommand.Subscribe(_ => this.OnClickBackButtonAction()).AddTo(this.disposables);
            this.OnClickEditFolderButtonCommand.Subscribe(_ => this.OnClickEditFolderButtonAction()).AddTo(this.disposables);
        }

        private void OnClickBackButtonAction()
        {
            // Returns to the edit screen with the same object id, origin screen and token;
            // GetDetailInfoFlg is false.
            NavigationParameters parameters = new NavigationParameters { { "ObjectId", this.objectId }, { "PreviousScreen", this.previousScreen }, { "Cts", this.cts }, { "GetDetailInfoFlg", false } };
            this.RegionManager!.RequestNavigate("SyncFolderRegion", "SettingChangeView", parameters);
        }
        private void OnClickEditFolderButtonAction()
        {
            // The progress indicator stays visible until a failure path or an exclusive-execution
            // message hides it. On success, the view is navigated away or the dialog is closed.
            this.IsVisibleProgress.Value = true;
            CipheredConnectSettingModelRepository rep = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    // Copy fills the new instance from the stored default, and only this success
                    // path assigns it to the model.
                    connectSetting.Copy(rep.LoadDefault());
                    syncFolderModel.ConnectSetting = connectSetting;
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    rep.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    rep.SaveDefault(connectSetting);
                }
                catch
                {
                    this.IsVisibleProgress.Value = false;
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                this.IsVisibleProgress.Value = false;
                throw;
            }

            // Edit runs only through the exclusive controller, tagged with the
            // NowContractorSyncSetting state and the shared token.
            var result = GalmeRen.Controllers.ExclusiveFunction.ExclusiveFuncController.Instance.TryExecute(ExecutingServiceState.NowContractorSyncSetting, this.cts!.Token, (ct) => { this.Edit(ct); });
            var messageResult = result.GetMessage();
            // When the controller returns a message, it is shown in a dialog and logged, and the
            // indicator is hidden.
            if (messageResult.HasValue)
            {
                this.messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService, messageResult.Value);
                this.IsVisibleProgress.Value = false;
            }
        }
        private void Edit(CancellationToken ct)
        {
            try
            {
                syncFolderModel.Edit(this.objectId, ct);
            }
            catch (ApiErrorException apiErrorException)
            {
                // A 409 Conflict with a duplicate path, another edit in progress or the group
                // limit reached sends the user back to the edit screen with the same parameters,
                // so they can adjust the input.
                if (apiErrorException.StatusCode == System.Net.HttpStatusCode.Conflict && (apiErrorException.XFBSErrorCode == XFBSErrorCode.DUPLICATED_OBJECT_PATH || apiErrorException.XFBSErrorCode == XFBSErrorCode.ANOTHER_EDIT_IN_PROGRESS || apiErrorException.XFBSErrorCode == XFBSErrorCode.MAX_GROUP_LIMIT_OVER_REACHED))
                {
                    // Navigation goes through the captured dispatcher because this method runs
                    // inside the exclusive-execution callback.
                    dispatcher!.Invoke(() =>
                    {
                        NavigationParameters parameters = new NavigationParameters { { "ObjectId", this.objectId }, { "PreviousScreen", this.previousScreen }, { "Cts", this.cts }, { "GetDetailInfoFlg", false } };
                        this.RegionManager!.RequestNavigate("SyncFolderRegion", "SettingChangeView", parameters);
                    });
                }
                else
                {
                    // Other API errors only hide the indicator; in that case the user stays on
                    // this screen.
                    this.IsVisibleProgress.Value = false;
                }
                return;
            }
            catch
            {
                this.IsVisibleProgress.Value = false;
                return;
            }
            // Updates the folder name held by FolderModel only after the edit call has returned
            // without an exception.
            dispatcher!.Invoke(() =>
            {
                folderModel.ChangeObjectName(this.objectId, this.FolderName);
            });
            if (this.previousScreen == SyncFolderMenu.ShowDetail)
            {
                dispatcher!.Invoke(() =>
                {
                    // The detail view receives None as its previous screen.
                    NavigationParameters parameters = new NavigationParameters { { "ObjectId", this.objectId }, { "PreviousScreen", SyncFolderMenu.None }, { "Cts", this.cts } };
                    this.RegionManager!.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);
                });
            }
            else
            {
                // Publishing false on CloseDialogEvent ends the flow for screens other than the
                // detail view.
                this.eventAggregator.GetEvent<CloseDialogEvent>().Publish(false);
            }
        }
        public void Dispose()
        {
            this.disposables.Dispose();
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Expects SyncFolderModel, Cts, ObjectId and PreviousScreen parameters. The direct
            // cast of PreviousScreen throws if that parameter is absent.
            this.syncFolderModel = navigationContext.Parameters["SyncFolderModel"] as SyncFolderModel;
            this.FolderName = this.syncFolderModel.FolderName;
            if (this.syncFolderModel.LimitCapacity == SyncFolderCapacitySetting.NotSet)
            {
                this.LimitCapacity = "設定しない";
            }
            else
            {
                this.LimitCapacity = "設定する　" + this.syncFolderModel.UsedCapacity + "MB";
            }
            // Wraps the model's member list in a read-only reactive collection for binding.
            this.MemberList = syncFolderModel.MemberInfo.MemberList.ToReadOnlyReactiveCollection();
            this.Message = this.syncFolderModel.Message;
            this.cts = (CancellationTokenSource?)navigationContext.Parameters["Cts"];

            this.objectId = navigationContext.Parameters["ObjectId"] as string;
            this.previousScreen = (SyncFolderMenu)navigationContext.Parameters["PreviousScreen"];
        }
        /// <summary>
        /// Returning true makes Prism reuse an existing instance of this view for a navigation
        /// request instead of creating another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
    }
}
