/*
 * Shows the confirmation page of the sync-folder creation flow and creates the folder when the
 * user confirms. KeepAlive is false, so the view model is built fresh on each visit. OnNavigatedTo
 * therefore receives the SyncFolderModel and the cancellation token source from the previous page,
 * and the back button hands the token source back again. Creating loads the stored connection
 * settings, then runs the server call through ExclusiveFuncController under the
 * NowContractorSyncSetting state, and shows any message that call returns. A name or partner
 * conflict navigates back to the input page, while success publishes CloseDialogEvent.
 */
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.SyncFolder.Events;
using GalmeRen.UserControls.SyncFolder.Models;
using GalmeRen.ViewModels;
using MessagePack;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Net;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using GalmeRen.API.Models;
using Unity;
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;
using GalmeRen.Controllers.ExclusiveFunction;
using System.Windows.Threading;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class NewCreateConfirmViewModel : BindableBase, INavigationAware, IDisposable, IRegionMemberLifetime
    {
        private readonly IEventAggregator eventAggregator;
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        private readonly MainWindowViewModel dataContext;
        private readonly MessageDialogController messageDialogController;
        /// <summary>
        /// Dispatcher of the thread that built the view model. It lets the conflict navigation in
        /// NewCreate run on that thread whatever thread executes the exclusive callback.
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Replaced by the model passed in OnNavigatedTo; it holds the form values and receives the
        /// loaded connection settings.
        /// </summary>
        private SyncFolderModel syncFolderModel = new SyncFolderModel();
        /// <summary>
        /// Not created here: it arrives through navigation parameters and is passed back on back
        /// navigation, so one token spans both pages.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Setting this to false makes Prism remove this view from the region once it is navigated
        /// away from, so state has to travel in navigation parameters.
        /// </summary>
        public bool KeepAlive => false;

        #region プロパティ定義
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private string folderName = "";
        public string FolderName
        {
            get => folderName;
            set => SetProperty(ref folderName, value);
        }

        private string limitCapacity = "";
        public string LimitCapacity
        {
            get => limitCapacity;
            set => SetProperty(ref limitCapacity, value);
        }

        private ReadOnlyReactiveCollection<MemberViewModel> memberList;
        public ReadOnlyReactiveCollection<MemberViewModel> MemberList
        {
            get => memberList;
            set => SetProperty(ref memberList, value);
        }

        private string message = "";
        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();
        #endregion プロパティ定義

        #region コマンド定義
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OnClickCreateFolderButtonCommand { get; } = new ReactiveCommand();
        #endregion コマンド定義

        #region コンストラクタ
        public NewCreateConfirmViewModel(IEventAggregator eventAggregator)
        {
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            this.eventAggregator = eventAggregator;
            dispatcher = Dispatcher.CurrentDispatcher;
            messageDialogController = new MessageDialogController(dataContext.InjectionModel);

            OnClickBackButtonCommand.Subscribe(_ => OnClickBackButtonAction())
                .AddTo(disposables);

            OnClickCreateFolderButtonCommand.Subscribe(_ => OnClickCreateFolderButtonAction())
                .AddTo(disposables);
        }
        #endregion コンストラクタ

        #region アクション定義
        /// <summary>
        /// Returns to NewCreateView in SyncFolderRegion, handing the current token source back.
        /// </summary>
        private void OnClickBackButtonAction()
        {
            NavigationParameters navigationParam = new NavigationParameters()
            {
                { "Cts", cts }
            };
            RegionManager.RequestNavigate("SyncFolderRegion", "NewCreateView", navigationParam);
        }

        /// <summary>
        /// The spinner is cleared here only on a settings failure or a returned message; otherwise
        /// NewCreate decides whether it is hidden.
        /// </summary>
        private void OnClickCreateFolderButtonAction()
        {
            IsVisibleProgress.Value = true;
            /* 設定ファイル保存機能初期化 */
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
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
                }
                catch (Exception)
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
            // TryExecute runs NewCreate under the NowContractorSyncSetting state with the shared
            // token; GetMessage on the returned task yields a user message when one is to be
            // shown.
            ExclusiveTask exclusiveTask = ExclusiveFuncController.Instance.TryExecute(
                    GalmeRen.Core.Commanders.ExecutingServiceState.NowContractorSyncSetting,
                    cts.Token,
                    ct =>
                    {
                        NewCreate(ct);
                    });
            MessagesForUsers? errorMessage = exclusiveTask.GetMessage();
            // A message is shown through the main window's dialog service and logged, then the
            // spinner is hidden.
            if (errorMessage.HasValue)
            {
                messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, errorMessage.Value);
                IsVisibleProgress.Value = false;
                return;
            }
        }

        /// <summary>
        /// Calls the model's create and maps the outcome: success closes the surrounding dialog, a
        /// listed conflict returns to the input page, and any other failure just hides the spinner.
        /// </summary>
        private void NewCreate(CancellationToken ct)
        {
            try
            {
                syncFolderModel.NewCreate(ct);
            }
            catch (ApiErrorException ex)
            {
                // Only HTTP 409 with one of these three error codes goes back to the input page; a
                // 409 with another code, or any other status, only hides the spinner.
                if (ex.StatusCode == HttpStatusCode.Conflict && (ex.XFBSErrorCode == XFBSErrorCode.Conflict_ConflictSyncFolderNameError
                    || ex.XFBSErrorCode == XFBSErrorCode.Conflict_ConflictSyncFolderNameIsOverError
                    || ex.XFBSErrorCode == XFBSErrorCode.Conflict_ConflictPartnerError))
                {
                    // Navigation is marshalled through the captured dispatcher because this method
                    // runs inside the exclusive task's callback.
                    dispatcher.Invoke(() =>
                    {
                        NavigationParameters navigationParam = new NavigationParameters()
                        {
                            { "Cts", cts }
                        };
                        RegionManager.RequestNavigate("SyncFolderRegion", "NewCreateView", navigationParam);
                    });
                }
                else
                {
                    IsVisibleProgress.Value = false;
                }
                return;
            }
            catch (Exception)
            {
                IsVisibleProgress.Value = false;
                return;
            }
            // Reached only when the model's create returned without throwing.
            eventAggregator.GetEvent<CloseDialogEvent>().Publish(true);
        }
        #endregion アクション定義

        #region Disposableインターフェースメソッド
        /// <summary>
        /// Disposes only the command subscriptions; the token source passed between pages is not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            disposables.Dispose();
        }
        #endregion Disposableインターフェースメソッド

        #region INavigationAwareインターフェースメソッド
        /// <summary>
        /// Expects both the "SyncFolderModel" and "Cts" parameters; the bound properties are filled
        /// from the model before the token source is stored.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            syncFolderModel = navigationContext.Parameters["SyncFolderModel"] as SyncFolderModel;
            FolderName = syncFolderModel.FolderName;
            if(syncFolderModel.LimitCapacity == SyncFolderCapacitySetting.NotSet)
            {
                LimitCapacity = "設定しない";
            }
            else
            {
                // Appends the capacity after an ideographic space, e.g. a UsedCapacity of 500
                // yields the "set" label followed by "500MB".
                LimitCapacity = "設定する" + "\u3000" + syncFolderModel.UsedCapacity + "MB";
            }
            MemberList = syncFolderModel.MemberInfo.MemberList.ToReadOnlyReactiveCollection();
            Message = syncFolderModel.Message;
            cts = (CancellationTokenSource)navigationContext.Parameters["Cts"];
        }

        /// <summary>
        /// Always true, so Prism reuses a matching existing instance for this view instead of
        /// creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion INavigationAwareインターフェースメソッド
    }
}
